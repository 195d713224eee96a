/*
 * Drives the player character each frame. It reads touches and mouse clicks and turns each tap
 * into one of three actions: a run toward tapped ground, a swim toward tapped water, or a fired
 * anchor toward any other hit. It then moves the transform directly from its own velocity, which
 * gravity, drag and rope pull change every frame. Update owns the shared state: velocity, toRot,
 * groundLevel, waterStatus and the locked Kyojin. The collision and trigger callbacks,
 * anchorAchieved and superJump change that same state between frames. The rope lives in the
 * AnchorRenderer found in Start, whose isStop, nowAnchor and anchors fields steer the pull, so
 * Start must run before Update.
 */
using UnityEngine;
using System.Linq;
using TouchScript.Gestures;

using CoherentNoise;
using CoherentNoise.Generation;
using CoherentNoise.Generation.Fractal;
using CoherentNoise.Generation.Displacement;
using CoherentNoise.Generation.Modification;

using UnityTools.Units;
using UnityTools.Audio;
using UnityTools.Library;
using UnityTools.Devices;
using UnityTools.Components;
using UnityTools.Concurrency;
using UnityTools.Animation;
using UnityTools.Graphics;
using UnityTools.Data;
using UnityTools.Pooling;
using UnityTools.Raycasts;



public class MainChara : MonoBehaviour {

    public Animator anim;                   // アニメーターへの参照

    private GameObject anchorRoot;
    public GameObject anchor;                           // やじりへの参照

    public AnchorRenderer render;               // ロープ制御スクリプトへの参照

    /// <summary>
    /// Update copies this into transform.rotation each frame unless it equals Quaternion.identity.
    /// Most turns are computed with LookAt, stored here, and then the old rotation is restored, so
    /// the new heading takes effect on the next Update.
    /// </summary>
    public Quaternion toRot;                    // 目標の回転角度

    public Vector2 prevPoint;                   // 一つ前の座標

    private Rigidbody rigid;   // リジッドボディ（キャラクターコントローラ）への参照

    public Vector3 velocity;           // Ｘ，Ｙ平面上の速度ベクトル


    private float interval = 0.5f;             // 移動アニメーションの最低継続間隔[s]
    private float prevClicked;                 // 前回タップした時刻[s]

    /// <summary>
    /// Update compares this against interval: for the first 0.5 s after an anchor lands, the rope
    /// pull loses its vertical part.
    /// </summary>
    public float stoppingTime;                // アンカーが刺さっている間中、刺さった瞬間の時刻を格納

    public GameObject prevAttached;            // アンカーを打ち込んだ先

    private CameraWork camera;                  // カメラへの参照
    
    private GameObject CameraObject;            // カメラへの参照

    /// <summary>
    /// A run or swim stops once the character has moved more than this from runningPosition;
    /// setting it to 0 ends a run at the next Update.
    /// </summary>
    private float Distance;                    // 目標地点までの距離

    public bool isWallRunning;               //壁蹴りの真っ最中か
    private float wallRunningTime;             //壁蹴り時刻

    private Vector3 myAttitube;                //自身の姿勢ベクトル

    private ParticleSystem particle;
    private GameObject kparticle;

    public Vector3 speedVector;                //速度ベクトル（drag計算用）

    public GameObject lockedKyojin;           //ロックオンした巨人
    public GameObject lockedKyojinNeck;

    /// <summary>
    /// Start point of the current run or swim; Vector3.zero means no run is being tracked.
    /// </summary>
    private Vector3 runningPosition = Vector3.zero;
    public Vector3 runningForward;
    public Vector3 anchoredWallNormal;         //壁アンカー時の壁面ベクトル


    public bool isFalling;  //落下中か
    public float screenSize;  //スクリーンサイズ(平方根)

    /// <summary>
    /// Start overwrites this with one of the four per-character water heights below, chosen by the
    /// saved character index.
    /// </summary>
    private float WATER_GROUND = -1f;
    private float WATER_GROUND_MIKASA = -1.2f;
    private float WATER_GROUND_LEVI = -1.1f;
    private float WATER_GROUND_CHRISTA = -1f;
    private float WATER_GROUND_ELEN = -1.2f;
    private float NORMAL_GROUND = 1.22f;
    /// <summary>
    /// Height the character is clamped to each frame; set from the downward ground ray, the water
    /// height, or the water-exit blend.
    /// </summary>
    public float groundLevel = 0;

    /// <summary>
    /// Water state moves OUT to AVOBE when the ground ray finds water, AVOBE to IN when the
    /// character drops below groundLevel, and back to OUT on a "bal" trigger or on non-water
    /// ground.
    /// </summary>
    public int waterStatus = WATER_STATUS_OUT;

    /// <summary>
    /// A value of -1 means no water exit is running; otherwise it is the exit start time, and the
    /// exit lasts GO_OUT_DURATION seconds.
    /// </summary>
    private float GoOutOfWaterSinceTime = -1;
    private float GO_OUT_DURATION = 2f;

    public static int WATER_STATUS_OUT = 0;
    public static int WATER_STATUS_AVOBE = 1;
    public static int WATER_STATUS_IN = 2;

    public bool isCounterable;

    public GameObject wallUpRunningObj = null;
    private bool isReversed;

    public bool isJumping = false;

    public bool isMute = false;

    public bool isKilledDown;

    public Vector3 aimedPoint;

    public int enemyNum;
    public int enemyAliveNum;

    public GameObject spark;

    public GameObject flame;

    public static bool isSparkinable;

    /// <summary>
    /// Time of the last double-tap dash; -1 means none. Update shows dash particles for 0.1 s after
    /// it and resumes the running sound after 1.4 s.
    /// </summary>
    float dashedTime = -1f;
    float maxEmittion = 100f;

    public Vector3 goOutPosition;

    private GameObject finder;
    private GameObject[] blade;

    public static AudioSource snd_water;
    public static AudioSource snd_swim;
    public static AudioSource snd_out;
    public static AudioSource snd_chakuchi;
    public static AudioSource snd_step;

    private AudioSource jet, running, runjet, pow;
    private AudioSource spark_sound;



    public float counterAttackingTime = -1;

    public float anchorSpeed;
    public float runSpeed;

    /// <summary>
    /// Set once any touch has been seen; after that, every frame with zero touches releases the
    /// rope, so touch input needs a held finger to keep the anchor.
    /// </summary>
    public static bool isTouchEnabled;

    private int myChara;

    /// <summary>
    /// Counts entries of Kyojin.kyojins that are non-null and not killed; a null list leaves the
    /// count at 0.
    /// </summary>
    public void upDateAliveKyojinNum()
    {
        int aliveNum = 0;
        if (Kyojin.kyojins != null)
            foreach (GameObject kyojin in Kyojin.kyojins)
            {
                if (kyojin != null)
                {
                    var k = kyojin.GetComponent<Kyojin>();
                    if (!k.isKilled) aliveNum++;
                }
            }

        enemyAliveNum = aliveNum;
    }


    /// <summary>
    /// Finger reserved for the on-screen control area in non-auto camera mode; -1 when none. Its
    /// taps never fire an anchor or start a run.
    /// </summary>
    private int manipulateFingerId = -1;

    void Start()
    {
        // The saved index selects an entry from the four-element arrays here and in Update and
        // onTouch, so it must be 0 to 3. For example, index 0 gives anchorSpeed 0.7 × 1.5 = 1.05
        // and runSpeed 0.8.
        myChara = PlayerPrefs.GetInt("SelectedCharacter");
        
        float[] anchor_speeds = {0.7f, 0.6f, 0.8f, 1f};
        float[] run_speeds    = {0.8f, 0.6f, 0.85f,1f};
        anchorSpeed = anchor_speeds[myChara] * 1.5f;
        runSpeed    = run_speeds[myChara];


        snd_swim = GameObject.Find("snd_swim").GetComponent<AudioSource>();
        snd_water = GameObject.Find("snd_water").GetComponent<AudioSource>();
        snd_out = GameObject.Find("snd_out").GetComponent<AudioSource>();
        snd_chakuchi = GameObject.Find("snd_chakuchi").GetComponent<AudioSource>();
        snd_step = GameObject.Find("snd_step").GetComponent<AudioSource>();
        
        flame = GameObject.Find("flash");

        spark = Kyojin.findObject(transform,"spark");
        spark_sound = Kyojin.findObject(transform, "spark_sound").GetComponent<AudioSource>();
        jet = Kyojin.findObject(transform,"jet").GetComponent<AudioSource>();
        runjet = Kyojin.findObject(transform, "runjet").GetComponent<AudioSource>();
        running = Kyojin.findObject(transform, "running").GetComponent<AudioSource>();
        pow = Kyojin.findObject(transform, "power").GetComponent<AudioSource>();
        finder = Kyojin.findObject(transform,"groundFinder");

        anchorRoot = Kyojin.findObject(transform, "anchorRoot");

        particle = Kyojin.findObject(transform, "Particle").GetComponent<ParticleSystem>();
        kparticle = Kyojin.findObject(transform, "kirakira");


        render = GameObject.Find("AnchorRenderer").GetComponent<AnchorRenderer>();

        CameraObject = GameObject.Find("Main Camera");

        waterStatus = WATER_STATUS_OUT;

        blade = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            blade[i] = Kyojin.findObject(transform, "blade");
            blade[i].name = "Blade";
        }

        float[] waters = { WATER_GROUND_MIKASA, WATER_GROUND_CHRISTA, WATER_GROUND_ELEN, WATER_GROUND_LEVI };
        WATER_GROUND = waters[PlayerPrefs.GetInt("SelectedCharacter")];
       
        // Screen diagonal in pixels, for example about 2203 for 1920×1080; Update divides the GUI
        // drag distance by it so rope strength does not depend on resolution.
        screenSize = Mathf.Sqrt(Screen.height * Screen.height + Screen.width * Screen.width);

        toRot = transform.rotation;              // ターゲット角度を初期化
        rigid = GetComponent<Rigidbody>();       // リジッドボディの取得
        anim = GetComponent<Animator>();         // アニメータの取得

        velocity = Vector3.zero;

        camera = Camera.main.GetComponent<CameraWork>();

        myAttitube = Vector3.up;
        // Emission and the counter-attack effect start off; Update switches them on only during a
        // dash, a rope pull or a counter attack.
        particle.enableEmission = false;
        kparticle.SetActive(false);
        
        groundLevel = NORMAL_GROUND;


        isMute = false;
        Radar1.start = true;

    }


    void Update()
    {
        // While muted, Update only silences sparks and the jet and skips all movement, input and
        // physics.
        if (isMute)
        {
            if (spark_sound.isPlaying)
            {
                spark_sound.Stop();
                spark.SetActive(false);
            }
             jet.Stop();
            return;
        }


        kparticle.transform.position = transform.position;

        // Sparks only show near the ground at speeds above 7. The volume ramps linearly and
        // reaches 1 at speed 37; for example, speed 22 gives (22 − 7) / 30 = 0.5.
        if (transform.position.y < groundLevel + 0.1f)
        {
            if (isSparkinable && velocity.magnitude > 7.0f)
            {
                
                spark.SetActive(true);
                if (!spark_sound.isPlaying)
                {
                    spark_sound.Play();
                }
                spark_sound.volume = Mathf.Min(1f, (velocity.magnitude - 7.0f) / 30.0f);
            }
            else
            {
                spark.SetActive(false);
                spark_sound.Stop();
            }
            // Once slower than 5 with no anchor out, sparks stay off until isSparkinable is set
            // again.
            if (velocity.magnitude < 5.0f && !render.isAnchoring)
            {
                isSparkinable = false;
            }
        }
        else
        {
            spark.SetActive(false);
            spark_sound.Stop();
        }
        

        particle.enableEmission = false;
        // The dashedTime > 0.1 test excludes the unset value -1.
        if (Time.time - dashedTime < 0.1f && dashedTime > 0.1f)
        {
            particle.emissionRate = maxEmittion;
            particle.enableEmission = true;
        }

        if (Time.time - dashedTime > 1.4f && dashedTime > 0.1f)
        {
            if (anim.GetFloat("V_Direction") > 0.5f)
            {
                running.Play();
            }
            dashedTime = -1;
        }




		// V_Direction above 0.5 marks an active run or swim. In water the character is also pushed
		// forward at 5 units per second.
		if (anim.GetFloat("V_Direction") > 0.5f) {
			if (waterStatus == WATER_STATUS_IN) {
				transform.position += 5*Time.deltaTime*transform.forward;
			}

		
			// 走って「いる」場合のみ
			if ((Vector3.Distance (runningPosition, transform.position) > Distance &&
				!runningPosition.Equals (Vector3.zero))) {
				// The run ends when the straight-line distance from the start exceeds the distance
				// to the tapped point; a zero runningPosition means no start was recorded.
				anim.SetFloat ("V_Direction", 0f);
				runningPosition = Vector3.zero;
				running.Stop ();
				snd_swim.Stop ();
			}
		}

        if (isJumping)
        {
            // superJump must start with a lock. The jump ends once the lock is gone, or once the
            // player is falling and is more than 5 below the neck.
            if (lockedKyojinNeck == null || lockedKyojinNeck.transform.position.y - transform.position.y > 5 && velocity.y < 0)
            {
                isJumping = false;

            }

        }

        // Lock-on radius and the larger radius beyond which an existing lock is dropped, both
        // compared with the Kyojin's distanceFromPlayer.
        float distThreshold = 120f;
        float kyojinSensored = 200f;

        // With no lock, pick the nearest living Kyojin within 120. A line-of-sight ray from
        // anchorRoot to its neck disqualifies it only if the first thing hit is neither NeckPoint
        // nor a kyojin-named object; if the ray hits nothing, it stays eligible.
        if (lockedKyojin == null)
        {
            GameObject target = null;
            float minDist = 0.0f;
            // The alive count is rebuilt during the same pass over Kyojin.kyojins.
            enemyAliveNum = 0;
            if (Kyojin.kyojins != null)
                foreach (GameObject kyojin in Kyojin.kyojins)
                {
                    Kyojin k = kyojin.GetComponent<Kyojin>();
                    if (k.isKilled) continue;
                    enemyAliveNum++;
                    if (k.distanceFromPlayer > distThreshold) continue;

                    RaycastHit hit;
                    if (Physics.Raycast(anchorRoot.transform.position, k.findNeck().transform.position - anchorRoot.transform.position, out hit, distThreshold))
                    {

                        if (!hit.collider.gameObject.name.Equals("NeckPoint") &&
                              !hit.collider.gameObject.name.StartsWith("kyojin"))
                        {
                            continue;
                        }

                    }

                    if (target == null)
                    {
                        target = kyojin;
                        minDist = k.distanceFromPlayer;
                    }
                    else
                    {

                        float cDist = k.distanceFromPlayer;
                        if (cDist < minDist)
                        {
                            target = kyojin;
                            minDist = cDist;
                        }
                    }
                }

            if (target != null)
            {
                lockedKyojin = target;
                lockedKyojinNeck = lockedKyojin.GetComponent<Kyojin>().findNeck();
            }
        }
        else if (transform.position.y < groundLevel + 0.2f || !render.isAnchoredToKyojin){
            Kyojin kj = lockedKyojin.GetComponent<Kyojin>();
            if (kj.isKilled)
            {
                kj.changeMaterial(false);
                lockedKyojin = null;
                lockedKyojinNeck = null;
            }
            if (kj.distanceFromPlayer > kyojinSensored)
            {
                kj.changeMaterial(false);
                lockedKyojin = null;
                lockedKyojinNeck = null;
            }
            else{
                RaycastHit hit;
                if (Physics.Raycast(anchorRoot.transform.position, kj.findNeck().transform.position - anchorRoot.transform.position, out hit, distThreshold))
                {
                    // For an existing lock, the player, ropes and anchors are also allowed to
                    // block the view without breaking the lock.
                    if (!hit.collider.gameObject.name.Equals("NeckPoint") &&
                       !hit.collider.gameObject.name.StartsWith("kyojin") &&
                       !hit.collider.gameObject.name.Equals("player") &&
                       !hit.collider.gameObject.name.StartsWith("Rope") &&
                       !hit.collider.gameObject.name.StartsWith("Anchor"))
                    {

                        kj.changeMaterial(false);
                        lockedKyojin = null;
                        lockedKyojinNeck = null;
                    }

                }
            }
        }

        // Identity is treated as "no target rotation", so a heading of exactly identity is never
        // applied here; turnToSide sets the rotation itself for that reason.
        if (toRot != Quaternion.identity)
        {
            transform.rotation = toRot;
        }


        for (int ic = 0; ic < Input.touchCount; ic++)
        {

            isTouchEnabled = true;

            Touch t = Input.GetTouch(ic);


            //つなげて移動
            if (!isMute && t.phase == TouchPhase.Began && 
                !anim.GetBool("Left") && !anim.GetBool("Right") && !anim.GetBool("Back"))
            {
                // Auto camera mode only reacts to a single touch. The other modes reserve touches
                // that begin in the bottom-left control area, whose size comes from getUnSize as
                // screen fractions.
                if (ManuplaterManager.cameraMode == ManuplaterManager.CAMERA_AUTO)
                {
                    if (Input.touchCount==1)
                        onTouch(t.position);
                }
                else
                {
                    Vector2 p = t.position;
                    Vector2 un = new Vector2(p.x / Screen.width,
                                                     p.y / Screen.height);

                    if (un.x < ManuplaterManager.getUnSize().x)
                    {
                        if (un.y < ManuplaterManager.getUnSize().y)
                        {
                            manipulateFingerId = t.fingerId;
                            continue;
                        }
                    }

                    onTouch(t.position);

                }
            }


            if (ManuplaterManager.cameraMode != ManuplaterManager.CAMERA_AUTO) { 
	            if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
	            {
	                if (t.fingerId != manipulateFingerId) continue;
	                manipulateFingerId = -1;
	            }
	        }
        }
        // This runs on every frame with no touches once any touch has been seen, which cuts the
        // rope as soon as all fingers lift.
        if (Input.touchCount == 0 && isTouchEnabled)
        {
            render.removeAll();
            jet.Stop();
			render.isStop = false;

        }

        // マウス操作
        if (Input.touchCount == 0)
        {
            // The mouse is read only when there are no touches. A click in the control area is
            // ignored only in non-auto camera modes, matching the touch rule.
            if (Input.GetMouseButtonDown(0) && 
                !anim.GetBool("Left") && !anim.GetBool("Right") && !anim.GetBool("Back") && !isMute
                )
            {
                {

                    Vector2 p = Input.mousePosition;
                    Vector2 un = new Vector2(p.x / Screen.width,
                                                    p.y / Screen.height);

                    if (!(un.x < ManuplaterManager.getUnSize().x &&
                          un.y < ManuplaterManager.getUnSize().y && ManuplaterManager.cameraMode != ManuplaterManager.CAMERA_AUTO))
                    {
                        onTouch(Input.mousePosition);
                    }
                }
            }
            if (Input.GetMouseButtonUp(0))
            {
                render.removeAll();
                jet.Stop();
                render.isStop = false;
            }
        }


		// While pulled by the rope with a lock, facing away from the neck in the horizontal plane
		// cuts a rope on a Kyojin. The exception is when the character already faced away when the
		// anchor landed (isReversed); that exemption ends once it faces the neck again.
		if (render.isStop && lockedKyojin != null) {
			if (Vector2.Dot (vec3to2(transform.forward), vec3to2(lockedKyojinNeck.transform.position - transform.position)) < 0) {
				if (!isReversed && render.isAnchoredToKyojin) {
                    render.removeAll();
                    render.isStop = false;
                }
			} else {
				isReversed = false;
			}
		}

		// isCounterable is recomputed below from scratch each frame, and the previous value is
		// kept so the Kyojin material changes only on transitions.
		bool prevIsCounterable = isCounterable;

		this.isCounterable = false;



        // A counter attack lasts 0.8 s. It keeps the current speed but steers it at the neck each
        // frame; when it ends, speed drops to 30%.
        if (counterAttackingTime > 0)
        {
            if (Time.time - counterAttackingTime > 0.8f)
            {
                counterAttackingTime = -1;
                velocity = 0.3f * velocity;
                kparticle.SetActive(false);
            }

            if (lockedKyojinNeck != null)
            {
                velocity = Vector3.Normalize(lockedKyojinNeck.transform.position - (transform.position + Vector3.up)) * velocity.magnitude;
            }
        }

        // Normal physics runs only outside a counter attack, which may have just ended above.
        // Gravity is -20, reduced to -5 while hanging on a neck anchor, and zero on the ground
        // unless falling.
        if (counterAttackingTime < 0)
        {
            
            Vector3 acc = new Vector3(0, -20, 0);
            if (render.isStop && render.isAnchoredToNeck)
            {
                acc = new Vector3(0, -5f, 0);
            }

            if (transform.position.y < groundLevel + 0.2f && !this.isFalling && !anim.GetBool("freefalling"))
            {
                acc = Vector3.zero;
            }

            if (lockedKyojin != null)
            {
                // Projects the horizontal velocity onto the unit direction from the neck to the
                // player.
                Vector3 vs = getShadow(new Vector3(velocity.x, 0, velocity.z), Vector3.Normalize(transform.position - lockedKyojinNeck.transform.position));


                // The character becomes counterable when that projected speed exceeds 10, the
                // projection has a non-negative dot product with the vector from the neck to one
                // unit above the player, and the character is over half a unit above ground.
                if (vs.magnitude > 10f && Vector3.Dot(transform.position - lockedKyojinNeck.transform.position + Vector3.up, vs) >= 0)
                {


                    if (transform.position.y > groundLevel + 0.5f)
                    {

                        isCounterable = true;

                    }
                }
            }

            if (render.isStop)
            {
                anim.SetBool("isFalling", true);
                isFalling = true;
                // Rope strength l scales the GUI drag distance by the screen diagonal: a drag of a
                // quarter diagonal gives 42.5, or about 53 in manual camera mode. The jet pitch
                // for l = 50 is 0.7.
                float l = GuiManager.getDistance() / screenSize * 170f;

                if (ManuplaterManager.cameraMode == ManuplaterManager.CAMERA_MANUAL)
                {
                    l *= 1.25f;
                }

                jet.pitch = l / 100f + 0.2f;

                float[] verticals = {0.5f, 0.7f, 0.4f, 0.3f};

                // The pull points at the newest anchor, plus a per-character upward bias, scaled
                // by rope strength and anchorSpeed.
                Vector3 force = (Vector3.Normalize(render.nowAnchor.transform.position - transform.position) +
                    verticals[myChara] * Vector3.up) * l * anchorSpeed;



                // A strong pull (l > 30) on the locked Kyojin while counterable cuts the rope and
                // launches at the neck. The launch speed is 1.5 times the distance, so a neck 20
                // units away gives speed 30.
                if (isCounterable && lockedKyojin == render.AnchoredKyojin && l > 30f && render.isAnchoredToKyojin)
                {
                     render.removeAll();
                     render.isStop = false;
                    velocity = (lockedKyojinNeck.transform.position - (transform.position + Vector3.up)) * 1.5f;
                    pow.Play();
                    counterAttackingTime = Time.time;
                    kparticle.SetActive(true);
                }


                if (Time.time - stoppingTime > interval)
                {
                    anim.SetFloat("V_Direction", 0.0f);
                }
                else
                {
                    // During the first interval after the anchor lands, only the horizontal pull
                    // applies; after that the running animation is cleared.
                    force = new Vector3(force.x, 0, force.z);
                }


                particle.enableEmission = true; //パーティクルをオン

                // Emission grows with l and saturates at l = 20; for example, l = 10 gives 50.
                particle.emissionRate = Mathf.Min(l * maxEmittion / 20f, maxEmittion);

                acc += force;

            }

            // Linear drag of half the velocity, doubled to 1.5× within half a unit of the ground.
            // The extra 1.2 factor speeds up both this integration and the position update.
            acc -= velocity * 0.5f;

            if (transform.position.y < groundLevel + 0.5f)
            {
                acc -= velocity;
            }

            velocity += acc * Time.deltaTime * 1.2f;

        }

        if (isCounterable != prevIsCounterable && lockedKyojin != null)
        {
            lockedKyojin.GetComponent<Kyojin>().changeMaterial(isCounterable);
        }

        // Wall running replaces velocity with a fixed climb of 96 units per second.
        if (wallUpRunningObj == null)
        {
            transform.position += velocity * Time.deltaTime * 1.2f;
        }
        else
        {
            print("wallRunning");
            transform.position += 80f * Vector3.up * Time.deltaTime * 1.2f;

            bool isWall = false;
            //前方に壁がある
            for (int i = 0; i < 20; i ++)
            {
                RaycastHit ahit;
                // Twenty forward rays start at the ground finder and step back 0.1 each along the
                // facing. If none of them hits the wall being climbed, the climb ends with a jump
                // of 30 up and 30 forward.
                if (Physics.Raycast(finder.transform.position - 0.1f * i * transform.forward, transform.forward, out ahit, 100)) {
                    print(ahit.collider.gameObject);
                    if (ahit.collider.gameObject == wallUpRunningObj)
                    {
                        isWall = true;
                        break;
                    }
                }
            }

            if (!isWall)
            {
                wallUpRunningObj = null;
                velocity = 30 * Vector3.up + 30 * transform.forward;
            }
        }


        // After the two-second water exit, the blades hidden on entry are shown again.
        if (GoOutOfWaterSinceTime + GO_OUT_DURATION < Time.time && GoOutOfWaterSinceTime > 0)
        {
            GoOutOfWaterSinceTime = -1;
            foreach (GameObject obj in blade)
            {
                obj.SetActive(true);
            }
        }

        // 地面判定
        RaycastHit hit2;
        // Ground under the finder sets groundLevel. Rope and goal objects are ignored and leave
        // the previous value. Water uses the water height and arms the entry state, unless an exit
        // is running. Any other surface ends swimming and uses the hit height.
        if (Physics.Raycast(finder.transform.position, Vector3.down, out hit2, 100))
        {
            GameObject flr = hit2.collider.gameObject;

            if (!flr.name.StartsWith("Rope") && !flr.name.StartsWith("goal"))
            {

                if (flr.name.StartsWith("water"))
                {
                    groundLevel = WATER_GROUND;
                    if (this.waterStatus == MainChara.WATER_STATUS_OUT && GoOutOfWaterSinceTime < 0)
                    {
                        this.waterStatus = WATER_STATUS_AVOBE;
                    }

                } else
                {
                    if (this.waterStatus == MainChara.WATER_STATUS_IN)
                    {
                        anim.SetTrigger("water_out_dir");
                        foreach (GameObject obj in blade)
                        {
                            obj.SetActive(true);
                        }
                    }
                    this.waterStatus = MainChara.WATER_STATUS_OUT;
                    groundLevel = hit2.point.y;
                }

            }
        }
        else {
            // A miss within 100 units falls back to the normal ground height.
            groundLevel = NORMAL_GROUND;// 撮れなかった場合デフォルトの高さを設定
        }

        if (GoOutOfWaterSinceTime > 0)
        {
            // During a water exit, groundLevel and position are blended over time t from 0 to 1.
            // With water at -1.2, groundLevel runs from -1.2 up to 0.82, passing -0.19 at t = 0.5,
            // while the character slides from 0.5 behind to 1.7 ahead of goOutPosition.
            float t = (Time.time - GoOutOfWaterSinceTime) / (GO_OUT_DURATION );
            groundLevel = t * (NORMAL_GROUND - WATER_GROUND - 0.4f) + WATER_GROUND;
            transform.position = goOutPosition + (2.2f * t * t - 0.5f) * transform.forward;
        }

        // Dropping below groundLevel while above water starts swimming. Any such drop snaps the
        // character onto the ground and removes the vertical speed, and the landing sound plays
        // only if it was falling with no rope pull.
        if (transform.position.y < groundLevel)
        {
            if (this.waterStatus == MainChara.WATER_STATUS_AVOBE)
            {
                this.waterStatus = MainChara.WATER_STATUS_IN;
                anim.SetTrigger("water_in");
                Destroy(GameObject.Find("Splash"));
                GameObject g = (GameObject)Instantiate(GameManager.instance.Splash, transform.position+2.0f*Vector3.up, Quaternion.identity);
                snd_water.Play();
                running.Stop();
                g.name = "Splash";
                isFalling = false;
                foreach (GameObject obj in blade)
                {
                    obj.SetActive(false);
                }
            }

            anim.SetBool("Attacking", false);
            anim.SetBool("freefalling", false);
            // Any old "Splash" object is destroyed first, so at most one splash from this code
            // exists at a time.
            transform.position = new Vector3(transform.position.x, groundLevel, transform.position.z);
            velocity = new Vector3(velocity.x, 0, velocity.z);
            if (!render.isStop)
            {
                anim.SetBool("isFalling", false);
                if (isFalling)
                {
                    snd_chakuchi.Play();
                    isFalling = false;
                }
                

            }
			prevAttached = null;
            // Anchoring is cleared only once no anchors remain.
            if (render.anchors.Count == 0)
            {
                render.isAnchoring = false;
            }
        }

        // The 0.4 gap between this and the landing test keeps freefalling from flickering at
        // ground height.
        if (transform.position.y > groundLevel+0.4f)
        {
            anim.SetBool("freefalling", true);
        }

        
    }


    /// <summary>
    /// Decides what a tap does. Ground taps start a run, or a dash when tapped twice within 0.5 s;
    /// water taps start a swim while in water; other surfaces fire an anchor. A tap that hits
    /// nothing retries around the tap point for a Kyojin.
    /// </summary>
    public void onTouch(Vector2 screenPoint)
    {
		print ("touch");
        Ray r = Camera.main.ScreenPointToRay(screenPoint);

        // Anchoring is dropped first and set again only by tappedAnchorable.
        render.isAnchoring = false; // 1度ドロップ。射出条件が整っていたら射出


        //レイキャストによる判定
        RaycastHit hit;

        if (Physics.Raycast(r.origin, r.direction, out hit, Mathf.Infinity))
        { //レイキャストに当たったら
            print ("touch_mat : " + hit.collider.gameObject.name);

            // A hit closer to the camera than the character, other than the terrain, is treated as
            // an occluder. The ray is cast again from that hit point along the same direction, and
            // the tap is ignored if nothing lies beyond.
            if (Vector3.Distance(Camera.main.transform.position, hit.point) <
                Vector3.Distance(Camera.main.transform.position, transform.position) &&
                hit.collider.gameObject != GameObject.Find("Terrain"))
            {

                if (Physics.Raycast(hit.point, r.direction, out hit, Mathf.Infinity))
                { //レイキャストに当たったら
                    print("retryed");
                }
                else
                {
                    return;
                }
            }

            if (hit.collider.gameObject == gameObject)
            { //自分自身はムリ
                return;
            }
            if (hit.collider.gameObject.name.Equals("invisible"))
            { //ぶつからないオブジェクトもムリ
                return;
            }

            float[] distances = {1f, 0.9f, 1.2f, 1.5f};

            // Anchor range depends on the character, for example 500 × 1.5 = 750 for index 3.
            if (Vector3.Distance(transform.position, hit.point) > 500 * distances[myChara])
            { // 遠すぎる点はムリ
                return;
            }


            // Taps start a run on two kinds of surface: the terrain while below height 1.7, or an
            // upward-facing Cube top (normal.y > 0.5) while groundLevel exceeds 0.122. A falling
            // character skips this and goes on to the anchor checks.
            if ((hit.collider.gameObject.name.Equals("Terrain") && transform.position.y < 1.7f || hit.normal.y > 0.5 && groundLevel > NORMAL_GROUND * 0.1f &&
                 hit.collider.gameObject.name.StartsWith("Cube")))
            {
                if (!isFalling)
                {
                    Quaternion q = transform.rotation;
                    transform.LookAt(new Vector3(hit.point.x, transform.position.y, hit.point.z));
                    toRot = transform.rotation;
                    transform.rotation = q;
                    anim.SetFloat("V_Direction", 1);
                    Distance = Vector3.Distance(hit.point, transform.position);
                    runningPosition = transform.position;
                    runningForward = vec2to3(vec3to2(hit.point - transform.position));
                    // Two ground taps within 0.5 s turn the run into a slide. It turns immediately
                    // and adds 30 × runSpeed of horizontal speed toward the point.
                    if (Time.time - prevClicked < 0.5f)
                    {
                        runjet.Play();
						running.Stop ();
                        anim.SetTrigger("isSliding");
                        transform.rotation = toRot;
                        Vector3 ve = Vector3.Normalize(new Vector3((hit.point - transform.position).x, 0, (hit.point - transform.position).z));

                        velocity += 30 * ve * runSpeed;
                        dashedTime = Time.time;
                    }else{
						running.Play();
                    }
                    prevClicked = Time.time;
                    isSparkinable = false;
                    return;
                }
            }

            // Water or "bal" taps start a swim only while in water; when out of water they go on
            // and fire an anchor.
            if (hit.collider.gameObject.name.StartsWith("water") || hit.collider.gameObject.name.Equals("bal"))
            {
                if (this.waterStatus == WATER_STATUS_IN)
                {
                    Quaternion q = transform.rotation;
                    transform.LookAt(new Vector3(hit.point.x, transform.position.y, hit.point.z));
                    toRot = transform.rotation;
                    transform.rotation = q;

                    anim.SetFloat("V_Direction", 1);

                    snd_swim.Play();

                    Distance = Vector3.Distance(hit.point, transform.position);
                    runningPosition = transform.position;
                    isSparkinable = false;
                }

            }

            if (hit.collider.gameObject == GameObject.Find("Terrain"))
            {
                isSparkinable = false;
                return;
            }
            
            // While swimming, nothing but the swim above can follow from a tap.
            if (this.waterStatus == MainChara.WATER_STATUS_IN)
            {
                return;
            }

            tappedAnchorable(hit);

        }
        else
        { //動かなかったら、周囲に当たり判定探し
            // Eight neighbour rays, offset by 2% of the screen width on each axis, look for a
            // Kyojin or NeckPoint. The first match in column-then-row order is anchored.
            float range = 0.02f * Screen.width;

            for (int i = -1; i < 2; i++)
            {

                for (int j = -1; j < 2; j++)
                {
                    if (i == 0 && j == 0) continue;

                    Vector2 offset = new Vector2(i * range, j * range);
                    Ray r2 = Camera.main.ScreenPointToRay(screenPoint + offset);

                    if (Physics.Raycast(r2.origin, r2.direction, out hit, Mathf.Infinity))
                    {
                        if (hit.collider.gameObject.name.StartsWith("kyojin") || hit.collider.gameObject.name.Equals("NeckPoint"))
                        {
                            tappedAnchorable(hit);
                            return;
                        }
                    }


                }
            }
        }

    }

    /// <summary>
    /// Fires a new anchor from anchorRoot toward the point and registers it as the renderer's
    /// newest anchor. For a NeckPoint, it aims at the neck's own position.
    /// </summary>
    public void tappedAnchorable(Vector3 point, GameObject obj)
    {
        Kyojin.findObject(transform, "shoot").GetComponent<AudioSource>().Play();

        if (obj.name.Equals("NeckPoint")) { 
        		point = obj.transform.position;
        }
            
        render.isAnchoring = true;
        render.isAimPointEnabled = true;

        aimedPoint = point;

        prevPoint = Input.mousePosition;


        // The anchor starts with the player's rotation and an impulse of 20000 toward the point;
        // it is then re-oriented by LookAt followed by a 90° pitch.
        GameObject ano = (GameObject)Instantiate(anchor, anchorRoot.transform.position, transform.rotation);

        Vector3 dir = Vector3.Normalize(point - ano.transform.position);


        ano.rigidbody.AddForce(dir*20000);

        ano.transform.LookAt(point);
        ano.transform.Rotate(90, 0, 0);
        
        AnchorScript a = ano.AddComponent<AnchorScript>();


        // Only one object named raserDist is kept: the previous one is removed before the new
        // marker is made.
        if (GameObject.Find("raserDist") != null)
        {
            Destroy(GameObject.Find("raserDist"));
        }

        a.raserDist = new GameObject();
        a.raserDist.name = "raserDist";
        if (obj.name.StartsWith("kyojin") || obj.name.Equals("NeckPoint"))
        {
            // For a Kyojin or its neck, the marker sits on the object's vertical axis at the aimed
            // height; otherwise it sits at the hit point.
            a.raserDist.transform.position = new Vector3(obj.transform.position.x, point.y, obj.transform.position.z);
        }
        else
        {
            a.raserDist.transform.position = point;
        }
        // Parenting keeps the marker's world position and makes it follow the target as the target
        // moves.
        a.raserDist.transform.parent = obj.transform;


        a.raserOrigin = ano.transform.position;
        render.nowAnchor = ano;



        render.anchors.Add(ano);
    }

    public void tappedAnchorable(RaycastHit hit)
    {

        tappedAnchorable(hit.point, hit.collider.gameObject);
    }


    /// <summary>
    /// Handles a landed anchor. It resets groundLevel, records the landing time and surface normal,
    /// and sets toRot to face the anchor horizontally, to be applied by the next Update. It also
    /// marks isReversed if the character already faces away from the locked neck, so Update does
    /// not cut that rope at once.
    /// </summary>
    public void anchorAchieved(Vector3 normal)
    {
        groundLevel = NORMAL_GROUND;
		running.Stop ();

        if (lockedKyojin != null && render.isAnchoredToKyojin)
        {
            if (Vector2.Dot(vec3to2(transform.forward), vec3to2(lockedKyojinNeck.transform.position - transform.position)) < 0)
            {
                isReversed = true;
            }
        }
        stoppingTime = Time.time;
        anchoredWallNormal = normal;

        Quaternion q = transform.rotation;
		transform.LookAt (new Vector3 (render.nowAnchor.transform.position.x, transform.position.y, render.nowAnchor.transform.position.z));
		toRot = transform.rotation;
        transform.rotation = q;



        jet.Play();


    }



    // キーの設定とアニメータのパラメータを紐付ける
    private void setBools(string btnKey, string animKey)
    {
        // Sets the parameter true only on the frame the button goes down and false on every other
        // call.
        if (Input.GetButtonDown(btnKey)) { 		
                anim.SetBool(animKey, true);
        }
        else {
                anim.SetBool(animKey, false);
        }
    }
    

    /// <summary>
    /// A "bal" trigger ends swimming. While in water, it turns the character to face along the z
    /// axis on the side its forward points and starts the timed water exit; in every case it sets
    /// the state to OUT.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.Equals("bal"))
        {

            if (this.waterStatus == MainChara.WATER_STATUS_IN)
            {
                transform.LookAt(transform.position + vec2to3(10 * getShadow(vec3to2(transform.forward), new Vector2(0.0f,1.0f))));

                toRot = transform.rotation;


                anim.SetTrigger("water_out");

                snd_swim.Stop();
                snd_out.Play();

                GoOutOfWaterSinceTime = Time.time;
                goOutPosition = transform.position;
            }

            this.waterStatus = MainChara.WATER_STATUS_OUT;
        
			return;
        }


        // Touching a living Kyojin's NeckPoint kills it and releases the rope; an already killed
        // one is ignored.
        if (other.gameObject.name.Equals("NeckPoint"))
        {
            GameObject kyojin = Kyojin.getKyojinFromNeck(other.gameObject);
            if (kyojin.GetComponent<Kyojin>().isKilled) return;
            
            kyojin.GetComponent<Kyojin>().killed();
            render.isStop = false;
            render.removeAll();
        }

        // Touching an arm or leg triggers death, knocks the character back at speed 10 and ends
        // the game.
        if (other.gameObject.name.Equals("arm") || other.gameObject.name.Equals("leg"))
        {
            anim.SetTrigger("Death");
            velocity = -10 * Vector3.Normalize(transform.forward);
            GameManager.gameOver();
        }
    }

    /// <summary>
    /// Only the first contact's normal is used. Cube contacts go to CubeJudge; "invisible" contacts
    /// stop the character facing along the normal and, with Distance 0, end any run.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        Vector3 normal = other.contacts[0].normal;

        if (other.gameObject.name.StartsWith("Cube"))
        {
            CubeJudge(other);
            return;
        }
        
        if (other.collider.gameObject.name.Equals("invisible"))
        {
            transform.LookAt(transform.position + normal);
            velocity = Vector3.zero;
            Distance = 0;
            toRot = transform.rotation;

            return;
        }
    }
    

    /// <summary>
    /// Ignores Cube contacts during wall running, while a Kyojin is locked, or within 2 s of
    /// wallRunningTime. It also ignores contacts whose normal is mostly vertical (|y| &gt; 0.7), so
    /// floors and ceilings pass.
    /// </summary>
    public void CubeJudge(Collision other)
    {
		if (Time.time - wallRunningTime < 2 || 
            wallUpRunningObj != null || lockedKyojin != null) return;

        Vector3 normal = other.contacts[0].normal;
        Vector3 point = other.contacts[0].point;


        if (normal.y > 0.7f || normal.y < -0.7f)
        {
            return;
        }

        // A step-like contact, meaning the character is near ground and the contact is more than
        // 0.4 above it, or a contact whose parent is named "wall", stops the character. It also
        // sets toRot along the horizontal normal.
        if (((transform.position.y < groundLevel + 0.5f && point.y > transform.position.y + 0.4f) || other.gameObject.transform.parent.gameObject.name.Equals("wall"))) //地面直線系
        {
            Quaternion q = transform.rotation;

			transform.LookAt (transform.position + 
				vec2to3(vec3to2(normal)));
            
            toRot = transform.rotation;
            transform.rotation = q;

            velocity = Vector3.zero;
            Distance = 0;
        }
        else //壁直線系
        {
            // Vector2.Angle gives 0–180, so angle lies in -90…90. Values above 50 mean the facing
            // and the normal are more than 140° apart, a nearly head-on hit.
            float angle = Vector2.Angle(vec3to2(normal), vec3to2(transform.forward)) - 90f;

            print("Collision Angle:" + angle);
            float count_angle = 50f;

            if (angle > count_angle)
            {
                // A fast head-on hit (speed > 30) kicks off the wall. Velocity becomes (normal +
                // 3·up) × 15, so a horizontal unit normal gives 15 out and 45 up. The hit also
                // plays the flame effect and moves the camera target up and out.
                if (velocity.magnitude > 30f)
                {
                    velocity = (normal + 3 * Vector3.up) * 15f;
                    transform.LookAt(transform.position - vec2to3(vec3to2(normal)));
                    toRot = transform.rotation;
                    flame.transform.position = other.contacts[0].point;
                    flame.GetComponent<ParticleSystem>().Play();
                    anim.SetTrigger("kick");
                    snd_step.Play(); 
                    Camera.main.GetComponent<CameraWork>().setTempCameraTarget(transform.position + (normal + Vector3.up) * 14, 1.0f);
                }
                else
                {
                    // A slow head-on hit only pushes the character out along the normal at speed
                    // 6.
                    velocity = normal * 6;
                    transform.LookAt(transform.position - vec2to3(vec3to2(normal)));
                    toRot = transform.rotation;
                }
            }
            else
            {
                // Glancing hits slide along the wall instead.
                turnToSide(normal);
            }
        }
    }

    /// <summary>
    /// Snaps the heading to the wall-parallel axis chosen by the normal's dominant component and
    /// removes the velocity across that axis. Both checks can apply: normal (0.8, 0, 0.6) with
    /// velocity (5, 0, -3) first gives heading 180 and velocity (0, 0, -3), then heading 270 and
    /// velocity (0, 0, 0).
    /// </summary>
    public void turnToSide(Vector3 normal)
    {
        if (normal.x > 0.5)
        {
            toRot = Quaternion.Euler(0, velocity.z > 0 ? 0 : 180, 0);
            velocity = new Vector3(0, velocity.y, velocity.z);
        }

        if (normal.x < -0.5)
        {
            toRot = Quaternion.Euler(0, velocity.z > 0 ? 0 : 180, 0);
            velocity = new Vector3(0, velocity.y, velocity.z);
        }

        if (normal.z > 0.5)
        {
            toRot = Quaternion.Euler(0, velocity.x > 0 ? 90 : 270, 0);
            velocity = new Vector3(velocity.x, velocity.y, 0);
        }

        if (normal.z < -0.5)
        {
            toRot = Quaternion.Euler(0, velocity.x > 0 ? 90 : 270, 0);
            velocity = new Vector3(velocity.x, velocity.y, 0);
        }
        transform.rotation = toRot;
    }

    /// <summary>
    /// Needs lockedKyojinNeck to be set. It faces the neck horizontally and launches straight up at
    /// 80; Update clears isJumping once the lock is gone or the fall passes the neck.
    /// </summary>
    public void superJump()
    {
        transform.LookAt(new Vector3(lockedKyojinNeck.transform.position.x, transform.position.y, lockedKyojinNeck.transform.position.z));
        toRot = transform.rotation;
        velocity = new Vector3(0, 80, 0);
        isJumping = true;
    }



    /// <summary>
    /// Mirrors spd about the plane with normal nor, which must be unit length; for example, (1, -1,
    /// 0) with normal (0, 1, 0) gives (1, 1, 0).
    /// </summary>
    public static Vector3 getReflection(Vector3 spd, Vector3 nor)
    {
        return spd - 2 * Vector3.Dot(spd, nor) * nor;
    }

    /// <summary>
    /// Projection of origin onto direction; direction is normalized first, so any nonzero length
    /// works.
    /// </summary>
    public static Vector2 getShadow(Vector2 origin, Vector2 direction)
    {
        direction.Normalize();
        return Vector2.Dot(origin, direction) * direction;
    }

    /// <summary>
    /// Only the second factor is normalized, so the result is the true projection only for a unit
    /// direction and is scaled by its length otherwise; Update passes a normalized direction.
    /// </summary>
    public static Vector3 getShadow(Vector3 origin, Vector3 direction)
    {
        return Vector3.Dot(origin, direction) * Vector3.Normalize(direction);
    }

    /// <summary>
    /// Maps a plane vector onto the ground, putting its y into z with zero height; vec3to2 is the
    /// inverse and drops the height.
    /// </summary>
    public static Vector3 vec2to3(Vector2 vec2)
    {
        return new Vector3(vec2.x, 0, vec2.y);
    }

    public static Vector2 vec3to2(Vector3 vec3)
    {
        return new Vector2(vec3.x, vec3.z);
    }


}
