/*
 * Drives one giant enemy, in a normal or an "odd" variant. Start keeps one AIRuntimeController and
 * the matching animator controller, then loads materials and hides the attack hitboxes. Each
 * frame, Update feeds the player's position, angle and speed into Animator parameters and switches
 * the "arm" and "leg" hitbox objects from animator flags. It also hides the model beyond
 * renderDist and runs the timed death steps that start when killed() is called. The static fields
 * are shared by every instance, and player must be assigned before any Update because Update reads
 * it before any null check.
 */
using UnityEngine;
using System.Collections;

public class Kyojin : MonoBehaviour {

	/// <summary>
	/// Values written to the animator's "AttackType" integer by the odd variant; 0 goes with
	/// willAttack false.
	/// </summary>
	public static int ODD_PUNCH=1;
	public static int ODD_BUNBUN=4;
	public static int ODD_HURIOROSHI=3;
	public static int ODD_RALIAT_RIGHT=2;
	public static int ODD_NOT_ATTACK=0;

	public static MainChara playerScript;
	public static GameObject player;
	/// <summary>
	/// Set by killed() to the enemy killed most recently.
	/// </summary>
	public static Kyojin resentKilled;

	private GameObject camera;
	private GameObject center;
	public Animator anim;

	public bool isKilled=false;
	/// <summary>
	/// Time at which the timed ActionState 2, 3 or 4 ends; the states compare it with Time.time.
	/// </summary>
	private float endtime= -1;
	/// <summary>
	/// Nothing in this class creates the list; KyojinMaker.addKyojin adds to it only while it is
	/// non-null.
	/// </summary>
	public static ArrayList kyojins;

	/// <summary>
	/// Stays 0 while alive, is set to Time.time by killed(), and becomes -1 once the model is
	/// destroyed; the 0.01 checks in Update treat 0 and -1 as not dying.
	/// </summary>
	public float killedTime;
	public float distanceFromPlayer;

	public float firstTime,t;
	/// <summary>
	/// The player's previous and current positions, used to estimate the player's speed each frame.
	/// </summary>
	public Vector3 pos1, pos2;
	public int count;

	public float velocity;
	public bool isDebug=false;
	public bool isAIControll=false;

	public bool allstop = false;
	public static float renderDist=10000;
	/// <summary>
	/// The last visibility that was applied, so the renderer walk runs only when renderDist is
	/// crossed.
	/// </summary>
	private bool isInvisible=false;

	private GameObject goal;

	private Material normal,chance;

	private bool isKicking=false;
	public bool isOdd=false,isIw=false;
	public float speed;
	/// <summary>
	/// Makes the 2.1 second death step (sound, shake, recount, clear check) run only once.
	/// </summary>
	private bool isKilledAndDestroyed=false;
	/// <summary>
	/// Set by doAction and OnCollisionEnter; states 2, 3 and 4 fall back to 0 once Time.time passes
	/// endtime.
	/// </summary>
	public int ActionState;
	/* 0, walk
	 * 1, toplayer
	 * 2, beatBack
	 * 3, beat1
	 * 4, backing
	*/

	private int lastDefendMotion;

	/// <summary>
	/// Holds the previous frame's chaseTrigger, so Update can detect when a chase starts or ends.
	/// </summary>
	private bool isInFollowState=false;
	public float angleToplayer;
	/// <summary>
	/// Seconds the player has spent 60 degrees or more off this enemy's forward; it resets to 0
	/// inside 60 degrees.
	/// </summary>
	public float outOftime;
	/// <summary>
	/// Timestamps that limit the shockwave and "?" effects to at most one per second.
	/// </summary>
	public float prev_find_effect=0;
	public float prev_q_effect=0;

	public static int kill_num_of_normal = 0;
	public static int kill_num_of_odd = 0;

	// Use this for initialization
	void Start () {
		// Mission 10 clones skip this pruning because KyojinMaker prunes them through
		// setAIController right after instantiating them.
		if(GameManager.MissionCode != 10 || (GameManager.MissionCode == 10 && !this.name.Contains("Clone"))){
			AIRuntimeController[] controllers = this.GetComponents<AIRuntimeController>();
			if(isOdd){
				// With seven controllers, the odd variant keeps index 6 and the normal one keeps
				// index 5. With any other count, only index 0 (odd) or index 1 (normal) is
				// destroyed, so at least two controllers must exist.
				if(controllers.Length==7){
					for(int i=0;i<7;i++) if(i!=6) Destroy(controllers[i]);
				}
				else
					Destroy(controllers[0]);
				
				gameObject.GetComponent<Animator>().runtimeAnimatorController = GameObject.Find("GameManager").GetComponent<GameManager>().anim_controller_odd;
			}
			else{
				if(controllers.Length==7){
					for(int i=0;i<7;i++) if(i!=5) Destroy(controllers[i]);
				}
				else
					Destroy(controllers[1]);
				
				gameObject.GetComponent<Animator>().runtimeAnimatorController = GameObject.Find("GameManager").GetComponent<GameManager>().anim_controller;
			}
		}

		anim=GetComponent<Animator>();
		if(!isOdd) anim.SetBool("isIw",isIw);

		// Mission 6 removes every AI controller; movement there comes only from the fixed walk at
		// the end of Update.
		if (GameManager.MissionCode == 6)
		{
			foreach (var controller in GetComponents<AIRuntimeController>())
			{
				Destroy(controller);
			}
		}
		isKilledAndDestroyed = false;
		// Freezes height and tilt so the body stays upright at its level; killed() later lifts the
		// Y freeze so the body can fall.
		GetComponent<Rigidbody>().constraints =RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		goal=GameObject.Find("goal");
		if (GameManager.MissionCode == 10)
		{
			goal.transform.position = new Vector3(487, 42, 797);
		}

		camera=GameObject.Find("Main Camera");
		center=transform.FindChild("center").gameObject;
		isKilled = false;
		if(isOdd){
			chance = Resources.Load<Material>("kyojin_chance_odd");
			normal = Resources.Load<Material>("kyojin_normal_odd");
			print("odd is here");
		}
		else{
			chance = Resources.Load<Material>("kyojin_chance");
			normal = Resources.Load<Material>("kyojin_normal");
		}
		changeMaterial(false);
		// Stops every "AttackedEffect" particle system under the neck's parent bone; killed()
		// starts the same set.
		stopEffectAll(findNeck().transform.parent,"AttackedEffect");
		killedTime = 0;
		ActionState = 0;

		// The normal variant starts with both hitboxes off; the odd variant's arm is set each
		// frame by setArmActive.
		if(!isOdd){
			findArmAttacker().SetActive(false);
			findLegAttacker().SetActive(false);
		}
	}

	/// <summary>
	/// Finds the first object named "arm" depth-first, the same object that findArmAttacker
	/// returns.
	/// </summary>
	public void setArmActive(bool act){
		findObject(this.transform,"arm").SetActive(act);
	}

	/// <summary>
	/// Recursively enables or disables every Renderer in the subtree; objects without a Renderer
	/// are skipped.
	/// </summary>
	private void upDateVisible(Transform t,bool invisiblity){

		Renderer r = t.gameObject.GetComponent<Renderer>();
		if(r!=null) r.enabled=!invisiblity;

		for(int i=0;i<t.childCount;i++)
			upDateVisible(t.GetChild(i),invisiblity);
	}
	// Update is called once per frame
	void Update () {
		count++;
		// A fresh 0–1 value each frame, which the animator can use to vary its transitions.
		anim.SetFloat("random", Random.value);
		// Distance on the ground plane, ignoring height. For example, an offset of (3, y, 4) gives
		// 5.
		float distOfXZPlane = Mathf.Sqrt(Mathf.Pow(this.transform.position.x - player.transform.position.x, 2.0f) + Mathf.Pow(this.transform.position.z - player.transform.position.z, 2.0f));
		if(isOdd){
			t = Time.time - firstTime;
			if(player!=null){
				pos2=player.transform.position;
				// The player's speed in units per second. For example, moving 0.5 units in a 0.02
				// second frame gives 25.
				velocity = Vector3.Distance(pos1,pos2)/Time.deltaTime;
				anim.SetFloat("Velocity",velocity);
				pos1=pos2;
			}

			if(player != null){
					Vector3 v1 = player.transform.forward;
					Vector3 v2 = this.transform.position-player.transform.position;
					// Angle in degrees between the player's facing and the line from the player to
					// this enemy; 0 means the player faces it head-on. If the two positions
					// coincide, v2 is zero and theta is NaN, so every theta test fails.
					float theta = Mathf.Acos(Vector3.Dot(v1, v2) / (Vector3.Magnitude(v1) * Vector3.Magnitude(v2)))*180/3.1416f;
					
					anim.SetFloat("Theta",theta);
			
					float minIMinute = 2.5f;
					float maxIMinute = 3.2f;

					// Speed thresholds derived from the distance, with maxT always below minT. At
					// a distance of 80, minT is 32 and maxT is 25. A speed of at least 32 picks a
					// swing, and a speed between 25 and 32 picks a punch.
					float minT = Vector3.Distance(player.transform.position,transform.position) / minIMinute;
					float maxT = Vector3.Distance(player.transform.position, transform.position) / maxIMinute;

					// The odd variant never uses the leg hitbox; its arm follows the animator's
					// CanAttack flag.
					findLegAttacker().SetActive(false);
					setArmActive(anim.GetBool("CanAttack"));

					// The branches are checked in order. A fast approach within 30 degrees picks
					// one of two swings by one coin flip.
					float coin = Random.value;
					if(0<theta && theta <= 30 && coin < 0.5 && velocity >= minT){
						anim.SetInteger("AttackType",ODD_HURIOROSHI);
						anim.SetBool("willAttack", true);
					}else if(0<theta && theta <= 30 && coin >= 0.5 && velocity >= minT){
						anim.SetInteger("AttackType",ODD_RALIAT_RIGHT);
						anim.SetBool("willAttack", true);
					}else if(0<theta && theta < 30 && maxT < velocity && velocity <= minT){
						anim.SetInteger("AttackType",ODD_PUNCH);
						anim.SetBool("willAttack",true);
					}else if(distOfXZPlane < 10){
						anim.SetInteger("AttackType",ODD_BUNBUN);
						anim.SetBool("willAttack", true);
					}else{
						anim.SetInteger("AttackType",ODD_NOT_ATTACK);
						anim.SetBool("willAttack",false);
				}
			}
		}
		else{
			anim.SetFloat("playerY", player.transform.position.y);
			anim.SetFloat("XZDistance", distOfXZPlane);
			
			// Unsigned angle on the ground plane between this enemy's forward and the direction to
			// the player, from 0 to 180.
			angleToplayer=Mathf.Abs(Vector2.Angle(MainChara.vec3to2(transform.forward), MainChara.vec3to2(player.transform.position-transform.position)));
			if(angleToplayer<60){
				outOftime=0;
			}else{
				outOftime+=Time.deltaTime;
			}
			anim.SetBool("isInSight",angleToplayer<30);
			anim.SetFloat("outOfTime",outOftime);
			
			// Plays the shockwave only on the frame chaseTrigger turns on, and not within one
			// second of the previous one.
			if(anim.GetBool("chaseTrigger") && !isInFollowState && prev_find_effect + 1.0f < Time.time){
				findObject(transform,"Shockwave").GetComponent<ParticleSystem>().Play();
				prev_find_effect = Time.time;
			}
			// When a chase ends, fires "cannot" and pops a white "?" over this enemy's neck,
			// throttled to one per second.
			if(!anim.GetBool("chaseTrigger") && isInFollowState && prev_q_effect + 1.0f < Time.time){
				GameObject obj = GameObject.Find("Question");
				anim.SetTrigger("cannot");
				// The "Question" object keeps one UIFollowTarget, pointed at this enemy each time.
				UIFollowTarget follow = obj.GetComponent<UIFollowTarget>();
				if(follow == null) follow = obj.AddComponent<UIFollowTarget>();
				follow.target = findNeck().transform;
				follow.gameCamera = Camera.main;
				follow.uiCamera = GameObject.Find("UI_Camera").GetComponent<Camera>();
				GameObject.Find("Question").GetComponent<HUDText>().Add("?",Color.white,0.4f);
				prev_q_effect = Time.time;
			}
			// Stored after both checks so that each check compares against the previous frame.
			isInFollowState = anim.GetBool("chaseTrigger");
			if(anim.GetBool("DownAttack")){
				findLegAttacker().SetActive(true);
				// While DownAttack is set, the enemy faces the player flat on the ground plane,
				// then yaws 50 degrees by a negative Y rotation.
				transform.LookAt(new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z));
				transform.forward = Quaternion.Euler(0, -50, 0) * transform.forward;
			}else{
				findLegAttacker().SetActive(false);
			}
			if(anim.GetBool("UpAttack")){
				findArmAttacker().SetActive(true);
			}else{
				findArmAttacker().SetActive(false);
			}
		}
		// Renderers are switched only when renderDist is crossed. Beyond renderDist the rest of
		// Update, including the death timers, is skipped.
		distanceFromPlayer=Vector3.Distance(transform.position,player.transform.position);
		if(!isInvisible && distanceFromPlayer>renderDist) 
			upDateVisible(transform,true);
		if(isInvisible && distanceFromPlayer<renderDist) 
			upDateVisible(transform,false);
		isInvisible = distanceFromPlayer>renderDist;
		if(isInvisible) return;
		if(allstop) return;

		// dead
		if(killedTime>0.01f && Time.time-killedTime>15){
			Destroy(transform.FindChild("Patrick_obj").gameObject);
			killedTime = -1;
		}
		// At 2.1 seconds the death is finalised: sound, camera shake, the player's isKilledDown
		// released and the alive count refreshed. The game is cleared when none are left, except
		// in missions 6, 8 and 10.
		if(killedTime>0.01f && Time.time-killedTime>2.1f && !isKilledAndDestroyed){
			isKilledAndDestroyed=true;
			getAudio("SE_death").Play();
			Camera.main.GetComponent<CameraWork>().createNoise(1.0f);
			player.GetComponent<MainChara>().isKilledDown=false;
			player.GetComponent<MainChara>().upDateAliveKyojinNum();

			if(player.GetComponent<MainChara>().enemyAliveNum==0 && GameManager.MissionCode!=6 && GameManager.MissionCode != 10&& GameManager.MissionCode != 8)
				GameManager.clearGame();
		}
		
		// A dead enemy does no goal check and no mission 6 walk.
		if(isKilled) return;
		if(GoalManager.isInGoal(this.gameObject)){
			GameManager.gameOverWithGoal();
		}else if (GameManager.MissionCode == 6)
		{
			anim.SetBool("Walk", true);
			transform.forward = new Vector3(-1,0,0);
			// Walks along -X at three times the scale magnitude per second. For a unit scale, the
			// magnitude is about 1.73, so the speed is about 5.2 units per second.
			transform.position += transform.forward * transform.localScale.magnitude * 3 * Time.deltaTime;
		}
	}

	public void changeMaterial(bool isCounterable){
		// The "chance" material marks the enemy as counterable; otherwise the normal material is
		// used.
		transform.FindChild("Patrick_obj").gameObject.renderer.material = isCounterable ? chance : normal;
	}

	public GameObject findNeck(){
		// Follows a fixed bone path; if any bone is absent, FindChild returns null and the next
		// call throws.
		return transform.FindChild("mixamorig:Hips").FindChild("mixamorig:Spine").FindChild("mixamorig:Spine1").FindChild("mixamorig:Spine2").FindChild("mixamorig:Neck").FindChild("NeckPoint").gameObject;
	}
	public GameObject findArmAttacker(){
		return findObject(this.transform,"arm");
	}
	public GameObject findLegAttacker(){
		return findObject(this.transform,"leg");
	}
	/// <summary>
	/// Depth-first search that checks t itself first and returns the first object whose name
	/// matches exactly, or null.
	/// </summary>
	public static GameObject findObject(Transform t, string name){
		if(t.gameObject.name.Equals(name)) return t.gameObject;
		for(int i=0;i<t.childCount;i++){
			GameObject found = findObject(t.GetChild(i), name);
			if(found != null)
				return found;
		}
		return null;
	}
	public void killed(){
		// Repeated calls do nothing after the first. Removing the navigation agent, the first AI
		// controller and all colliders stops further movement and hits, and killedTime starts
		// Update's death timers.
		if(isKilled) return;
		findArmAttacker().SetActive(false);
		findLegAttacker().SetActive(false);
		GetComponent<Rigidbody>().constraints =RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		Destroy(GetComponent<NavMeshAgent>());
		Destroy(GetComponent<AIRuntimeController>());
		Destroy(GetComponent<CapsuleCollider>());
		foreach (var box in GetComponents<BoxCollider>())
		{
			Destroy(box);
		}
		getAudio("SE_hit").Play();
		resentKilled=this;
		player.GetComponent<MainChara>().isKilledDown=true;
		// Marks the player as busy with this kill until Update's 2.1 second step clears
		// isKilledDown.
		player.GetComponent<MainChara>().anim.SetBool("Attacking",true);
		isKilled = true;
		anim.SetBool("Death",true);
		anim.SetTrigger("DeathTrigger");
		findNeck().renderer.enabled=false;
		startEffectAll(findNeck().transform.parent,"AttackedEffect");
		killedTime = Time.time;
		Camera.main.GetComponent<CameraWork>().createNoise(0.5f);
		if(isOdd) kill_num_of_odd++;
		else kill_num_of_normal++;

		changeMaterial(false);
	}

	/// <summary>
	/// Walks up through the parents, skipping neck itself, until a name starts with "kyojin". Past
	/// the root, parent is null and the next step throws.
	/// </summary>
	public static GameObject getKyojinFromNeck(GameObject neck){
		while(true){
			neck=neck.transform.parent.gameObject;
			if(neck.name.StartsWith("kyojin")) return neck; 
		}
	}

	void OnTriggerEnter(Collider other){
		if(other.gameObject.name.Equals("goal")){
			GameManager.gameOverWithGoal();
		}
	}
	void OnCollisionEnter(Collision other){
		// Collisions during the attack states 2 and 3 are ignored. Otherwise the enemy backs off
		// for 1.5 seconds in state 4, except in mission 6.
		if(ActionState == 2 || ActionState == 3) return;
		if(anim!=null && GameManager.MissionCode != 6){
			anim.SetBool("Walk",false);
			anim.SetTrigger("Back");
			endtime = Time.time+1.5f;
			ActionState=4;
		}
	}

	public AudioSource getAudio(string name){
		return transform.FindChild(name).GetComponent<AudioSource>();
	}
	/// <summary>
	/// Lets doAll apply either Play or Stop to every matching particle system.
	/// </summary>
	delegate void effectController(ParticleSystem effect);
	void startEffectAll(Transform trans, string name){
		doAll(startEffect,trans,name);
	}
	void stopEffectAll(Transform trans, string name){
		doAll(stopEffect,trans,name);
	}
	/// <summary>
	/// Recurses through the whole subtree, including trans itself, and matches names by substring
	/// rather than exact equality.
	/// </summary>
	void doAll(effectController c,Transform trans, string name){
		if(trans.gameObject.name.Contains(name)){
			c(trans.gameObject.particleSystem);
		}
		for(int i=0;i<trans.childCount;i++){
			doAll(c,trans.GetChild(i),name);
		}
	}
	void startEffect(ParticleSystem effect){
		effect.Play();
	}
	void stopEffect(ParticleSystem effect){
		effect.Stop();
	}

	void doAction(){
		if(GameManager.MissionCode == 6){
			anim.SetBool("Walk", true);
			transform.forward = new Vector3(-1,0,0);
			// Subtracting a -X forward moves this branch toward +X.
			transform.position -= transform.forward * transform.localScale.magnitude * 3 * Time.deltaTime;
		}else{
			
			float posx=transform.position.x;
			float posy=transform.position.y;
			float posz=transform.position.z;
			Vector3 direction=transform.forward; 
			if(isDebug)
				print ("x position : " + posz);
			// Outside mission 10, the band 1079 < z < 1146 acts as a wall. An enemy heading into
			// it is put back on its nearer edge: z 1090 facing +Z goes to 1079, and z 1140 facing
			// -Z goes to 1146.
			if(GameManager.MissionCode!=10 && 1079<posz && posz < 1146){
				float distant = Mathf.Abs(1079-posz);
				float distant2 = Mathf.Abs(1146-posz);
				
				if(distant<distant2){
					float inner = Vector3.Dot(direction, new Vector3(0,0,1));
					// Angle in degrees between forward and +Z, from the arccosine of the
					// normalised dot product.
					float Theta = Mathf.Acos(inner/(direction.magnitude))/3.1416f*180;
					if(isDebug)
						print("Theta : "+Theta);
					if(0<Theta && Theta < 90){
					transform.position=new Vector3(posx,posy,1079);
						
					}
				}else{
					
					float inner = Vector3.Dot(direction, new Vector3(0,0,-1));
					float Theta = Mathf.Acos(inner/(direction.magnitude))/3.1416f*180;
					if(isDebug)
						print("Theta : "+Theta);
					if(0<Theta && Theta < 90){
						transform.position=new Vector3(posx, posy,1146);
						
					}
				}
			}else{
				// A raised player (y above 5) in front within 200 units triggers an upper response
				// and state 3. A defence never plays twice in a row: the heads result right after
				// one only resets lastDefendMotion and leaves endtime unchanged.
				if(!isOdd && ActionState!=2 && ActionState!=3){
					if(player.transform.position.y>5){
						float innerProduct = Vector3.Dot(this.transform.forward,player.transform.position-this.transform.position);
						if(innerProduct > 0 && Vector3.Distance(player.transform.position, this.transform.position) < 200){
							findArmAttacker().SetActive(true);
							System.Random rn = new System.Random();
							if(rn.Next(2)==0){
								if(lastDefendMotion != 0){
									endtime = Time.time+2.0f;
									anim.SetTrigger("Deffence");
									lastDefendMotion = 0;
								}else{
									lastDefendMotion = 1;
								}
							}else{
								endtime = Time.time+4.0f;
								anim.SetTrigger("OverAttack");
								lastDefendMotion = 1;
							}
							ActionState=3;
							// One time in three, the response also fires the Run trigger.
							if(rn.Next(3)==0)
								anim.SetTrigger("Run");
						}
						
					}
					
				}
				// Chasing needs the player within 80 degrees of forward on the ground plane and
				// within 150 units.
				bool willChase = Vector2.Angle(MainChara.vec3to2(this.transform.forward),
				                               MainChara.vec3to2(player.transform.position-this.transform.position))<80 && 
					Vector3.Distance(player.transform.position, this.transform.position) < 150;
					
				switch(ActionState){
				case 0:
					if(isIw){
						moveTo(goal);
					}
					else if(isOdd){
						moveTo(player);
					}else{
						anim.SetBool("Walk", true);
						RaycastHit hit;
						// When something other than "player" lies within 30 units ahead, the enemy
						// turns toward the axis of its smaller heading component. A forward of
						// (0.3, 0, 0.95) gives (1, 0, 0), a sideways turn.
						if( Physics.Raycast(transform.position, transform.forward, out hit, 30.0f) && !hit.collider.gameObject.name.Equals("player")){
							Vector3 correctVector;
							if(Mathf.Abs(transform.forward.x)<Mathf.Abs(transform.forward.z))
								correctVector = new Vector3(transform.forward.x>0 ? 1 : -1, 0,0);
							else
								correctVector = new Vector3(0,0,transform.forward.z>0 ? 1 : -1);
							slerpTurnTo(transform.position + correctVector,0.08f);
						}
					}
					// Only the normal variant starts a chase, playing the shockwave as it does.
					if(willChase && !isOdd){
						findObject(transform,"Shockwave").GetComponent<ParticleSystem>().Play();
						ActionState=1;
					}
					break;
				case 1:
					moveTo(player);
					// May switch to state 2 on this frame; otherwise the chase ends as soon as
					// willChase fails.
					attackNormalJudge();
					if(!willChase){
						ActionState=0;
						}
					break;
				case 2:
					// While kicking, the enemy keeps turning slowly toward the player until
					// endtime, then both hitboxes are switched off.
					if(isKicking){
						slerpTurnTo(player.transform.position, 0.02f);
					}
					if(endtime<Time.time){
						ActionState=0;
						isKicking=false;
						findArmAttacker().SetActive(false);
						findLegAttacker().SetActive(false);
					}
					break;
				case 3:
					if(endtime<Time.time){ 
						ActionState=0;
						findArmAttacker().SetActive(false);
						findLegAttacker().SetActive(false);
					}
					break;
				case 4:
					if(endtime<Time.time) ActionState=0;
					break;
				}
			}
		}
	}

	private void slerpTurnTo(Vector3 targetPos,float speed){
		
		Vector2 targetVec=MainChara.vec3to2(targetPos-transform.position);
		Vector3 turningVector = MainChara.getShadow(targetVec, MainChara.vec3to2(transform.right));

		// Looks at a point one unit ahead, shifted by speed times the unit turning vector, so a
		// larger speed turns further per call (0.1 turns faster than 0.02).
		Vector3 resultTurn = transform.position + Vector3.Normalize(transform.forward) + speed*Vector3.Normalize(MainChara.vec2to3(turningVector));
		transform.LookAt(resultTurn);
	}

	private void moveTo(GameObject target){
		
		if(isOdd){
			slerpTurnTo(target.transform.position, 0.1f);
		}
		else{
			slerpTurnTo(target.transform.position, 0.02f);
			
			anim.SetBool("Walk",true);
		
			RaycastHit hit;
			// An obstacle other than the target within 10 units stops walking. If the target is
			// also within 10 degrees ahead, the enemy backs off for 1.5 seconds in state 4.
			if( Physics.Raycast(transform.position, transform.forward, out hit, 10.0f) && hit.collider.gameObject!=target){
				anim.SetBool("Walk", false);
				if(Vector2.Angle(MainChara.vec3to2(transform.forward),
				                 MainChara.vec3to2(target.transform.position-transform.position))<10){
					anim.SetTrigger("Back");
					endtime = Time.time+1.5f;
					ActionState=4;
					System.Random rn = new System.Random();
					if(rn.Next(3)==0)
						anim.SetTrigger("Run");
				}
			}
		}
	}

	private void attackNormalJudge(){
		// A kick needs the player low (y below 5), within 20 units on the ground plane, within 10
		// degrees and within 60 units.
		if(player.transform.position.y < 5){
			if(Vector2.Distance(MainChara.vec3to2(player.transform.position), MainChara.vec3to2(transform.position))<20){
				if(Vector2.Angle(MainChara.vec3to2(transform.forward),
				                 MainChara.vec3to2(player.transform.position-transform.position))<10 && 
					Vector3.Distance(player.transform.position,transform.position)<60){
					findLegAttacker().SetActive(true);
					System.Random rn = new System.Random();
					// Picks 0–3: 0 fires underAttack, 1 or 2 fires Run, and 3 fires underAttack2
					// only within 35 units. State 2 with 3.5 seconds starts in every case.
					int num=rn.Next (4);
					if(num == 0){
						anim.SetTrigger("underAttack");
					}else if(num==1||num==2){
						anim.SetTrigger("Run");
					}else if(Vector3.Distance(player.transform.position, transform.position)< 35){
						anim.SetTrigger("underAttack2");
					}
					endtime = Time.time+3.5f;
					isKicking=true;
					ActionState=2;
				}
			}
		}
	}

	public void setAIController(int genPos){
		anim=GetComponent<Animator>();
		AIRuntimeController[] controllers = this.GetComponents<AIRuntimeController>();
		// For genPos 0–4, only controller genPos survives, which needs at least seven controllers;
		// for genPos 5 none are destroyed.
		if(genPos!=5){
			Destroy(controllers[5]);
			Destroy(controllers[6]);
			for(int i=0;i<5;i++) if(i!=genPos) Destroy(controllers[i]);
		}

		isAIControll = true;
		// genPos 5 sets up the odd variant's materials and animator flags before Start runs.
		if(genPos==5){
			isOdd=true;
			chance = Resources.Load<Material>("kyojin_chance_odd");
			normal = Resources.Load<Material>("kyojin_normal_odd");
			anim.SetBool("odd",true);
			anim.SetBool("AIControl",true);
			print("odd is here");
		}else{
			anim.SetBool("Walk", true);
		}
	}
}
