/*
 * Spawns giant enemies on a timer whose timing depends on the mission. Each spawn is registered in
 * Kyojin.kyojins and the player's counts are refreshed. Mission 6 instead spawns staged waves
 * through onMission6Generate. Mission 8 tops the count up while it is below 5. Mission 10 picks
 * random spawn points and AI controllers and shortens the interval as time passes.
 */
using UnityEngine;

public class KyojinMaker : MonoBehaviour {
	
	public static KyojinMaker self;

	private Vector3[] generatePos = {
		new Vector3(1527,0,799),
		new Vector3(527,0,334),
		new Vector3(1211,0,996),
		new Vector3(37,0,346),
	};
	public GameObject kyojinPrehab;
	public GameObject kyojinOddPrehab;
	public float interval=45.0f;
	public float firstGenTime=75.0f;
	public float nextGeneration;
	public static int step;
	// Use this for initialization
	void Start () {
		// Missions not listed keep the interval and first delay set on the component.
		switch (GameManager.MissionCode) {
			case 4:
				interval = 60.0f;
				firstGenTime = 120.0f;
				break;
			case 5:
				interval = 60.0f;
				firstGenTime = 100.0f;
				break;
			case 8:
				interval = 30.0f;
				firstGenTime = 90.0f;
				break;
			case 10:
				interval = 20.0f;
				firstGenTime = 0.0f;
				break;
		}
		// In mission 4, for example, the first spawn comes 120 seconds after Start.
		nextGeneration = Time.time + firstGenTime;
		step = 1;
		KyojinMaker.self = this;
	}
	
	// Update is called once per frame
	void Update () {
		// Only in mission 6 with no enemies alive does this advance a wave; once every wave is
		// done, the game is cleared and this spawner removes itself.
		if(GameObject.Find("player").GetComponent<MainChara>().enemyAliveNum == 0 && GameManager.MissionCode == 6 && onMission6Generate()){
			GameManager.clearGame();
			Destroy(this);
		}
		// Nothing spawns while more than 19 enemies are alive.
		if(GameObject.Find("player").GetComponent<MainChara>().enemyAliveNum > 19) return;
		if (GameManager.MissionCode == 10)
		{
			// The interval shrinks as time passes: nowTime 0 gives 20 seconds, and nowTime 500
			// gives 10 seconds.
			interval = 1 / (0.0001f * (GameManager.nowTime + 500));
		}
		
		GameObject t;
		// In mission 8, one enemy spawns every frame, at this spawner's position, while fewer than
		// 5 are alive, besides the timed spawns.
		if(GameManager.MissionCode == 8 && GameObject.Find("player").GetComponent<MainChara>().enemyAliveNum < 5){
			t = (GameObject)Instantiate(kyojinPrehab, this.transform.position, Quaternion.Euler(0, 0, 0));
			addKyojin(t);
		}
		if(Time.time > nextGeneration){
			if(GameManager.MissionCode==8){
				print("Currently, the count of titans is .. " + GameObject.Find("player").GetComponent<MainChara>().enemyAliveNum);
				if(GameObject.Find("player").GetComponent<MainChara>().enemyAliveNum>9){
					return;
				}
			}
			if(GameManager.MissionCode==6) return;
			
			if(GameManager.MissionCode == 10){
				// The integer Range excludes 6, so genPos is 0–5, and only 5 uses the odd prefab.
				int genPos = UnityEngine.Random.Range(0,6);
				Vector3[] generatePos = new Vector3[]{
					new Vector3(290.0f,1.226f,550.0f),
					new Vector3(52.0f,1.226f,872.0f),
					new Vector3(1401.0f,1.226f,1037.0f),
					new Vector3(1284.0f,1.226f,533.0f),
					new Vector3(1019.0f,1.226f,357.0f),
					new Vector3(1413.0f,1.226f,1023.0f),
				};
				if(genPos != 5)
					t = (GameObject)Instantiate(kyojinPrehab, generatePos[genPos], Quaternion.Euler(0,0,0));
				else
					t = (GameObject)Instantiate(kyojinOddPrehab, generatePos[genPos], Quaternion.Euler(0,0,0));
				t.GetComponent<Kyojin>().setAIController(genPos);
			}else{
				t = (GameObject)Instantiate(kyojinPrehab, this.transform.position, Quaternion.Euler(0,0,0));
			}
			
			// Timed spawns get a uniform scale between 1 and 5.
			float scaleNum=UnityEngine.Random.Range(1f,5f);
			t.transform.localScale=new Vector3(scaleNum,scaleNum,scaleNum);
			nextGeneration = Time.time+interval;
			addKyojin(t);
		}
	}

	/// <summary>
	/// Does nothing while Kyojin.kyojins is null.
	/// </summary>
	private void addKyojin(GameObject kyojin){
			if(Kyojin.kyojins != null){
				Kyojin.kyojins.Add(kyojin);
				GameObject.Find("player").GetComponent<MainChara>().enemyNum = Kyojin.kyojins.Count;
				GameObject.Find("player").GetComponent<MainChara>().upDateAliveKyojinNum();
			}
	}

	public bool onMission6Generate()
	{
		print ("onMission6Genarate is called.");
		Vector3[] generatePos = new Vector3[]{
			new Vector3(930,0,350),
			new Vector3(1076,0,690),
			new Vector3(802,0,350),
			new Vector3(1076,0,890),
			new Vector3(580,0,1202)};

		int number = 0;
		// Step 1 spawns nothing and only advances the step, step 2 spawns 3 enemies, step 3 spawns
		// 5, and step 4 reports that all waves are done.
		switch(step){
			case 2:
				number = 3;
				GameManager.startSeq1();
				break;
			case 3:
				number = 5;
				GameManager.startSeq2();
				break;
			case 4:
				return true;
		}
		for(int i=0;i<number;i++)
		{
			GameObject kyojin = (GameObject)Instantiate(kyojinPrehab,generatePos[i],Quaternion.Euler(0,0,0));
			float num = UnityEngine.Random.Range(1f,2f);
			kyojin.transform.localScale = new Vector3(num,num,num);
			// Wave enemies are marked isIw, which sends them walking toward the goal.
			kyojin.GetComponent<Kyojin>().isIw = true;
			addKyojin(kyojin);
		}
		step++;
		return false;
	}

}
