/*
 * Runs the in-game message board. init fills a 51-slot table of messages keyed by fixed ids, and
 * gameplay code posts ids through messageQueue, which applies priority: medium drops queued low
 * ones, high clears the queue, and both cut off the message on show. Update shows the head of the
 * queue whenever nothing is displayed. showMessage sets the text, colour, symbol and sound, then
 * either hudMessage hides the board after the message's duration, HideMenu hides it at once, or,
 * for tutorial ids above 40, helpArrowMove bounces a help arrow before hiding. The
 * messageDisplayed flag gates this one-at-a-time flow.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class MessageSystem : MonoBehaviour
{
	public enum color
	{
		yellow,
		red,
		green,
		blue,
		maroon,
		grey,
		greener,
		orange,
		white,
		lightBlue
	}

	public enum categories
	{
		tutorial,
		speed,
		signal,
		station,
		trackChange,
		route,
		win,
		lose
	}

	public enum priorities
	{
		low,
		medium,
		high
	}

	public enum polarities
	{
		positive,
		negative,
		neutral
	}
	
	public enum flashType
	{
		single,
		multiple,
		staged,
	}

	public enum angles
	{
		up,
		down,
		left,
		right
	}

	public enum directions
	{
		horizontal,
		vertical
	}

	/// <summary>
	/// Read from the saved prefs advanced2 and advanced3 in init.
	/// </summary>
	int hints;
	int tutorial;
	/// <summary>
	/// Board y position for each InputController.aspectRatio value from 0 to 3, used by showMenu.
	/// </summary>
	public int[] messageBoardY = new int[4];
	public static int direction;
	public static Vector3[] arrowPositions = new Vector3[10];
	public static Vector3[] arrowAngles = new Vector3[4];
	public static GameObject arrowParent;
	public static GameObject helpArrow;
	public static GameObject HelpMenu;
    public static GameObject skipHelp;
    /// <summary>
    /// Counts the arrow's bounce legs in helpArrowMove.
    /// </summary>
    int counter;
	/// <summary>
	/// Arrow step per frame at 60 fps; multiplied by deltaTime*60 it gives 15 units per second at
	/// any frame rate.
	/// </summary>
	float incrementValue = 0.25f;
	/// <summary>
	/// Static, so the bounce direction carries over between calls: true means the next leg moves
	/// toward +20.
	/// </summary>
	public static bool arrowFlag = true;

	//hud
	public static Text messageText;
	public static bool messageDisplayed;
	public static bool helpRequired;
	public Image messageSymbol;
	public Image messageBG;
	public Sprite[] categorySymbols;

	/// <summary>
	/// Bounces the help arrow along one axis between -20 and +20 for 15 legs, yielding every frame,
	/// then hides the help panel and the board, which clears messageDisplayed so the queue can go
	/// on. Example: starting at 0 with arrowFlag true, the first leg takes about 1.3 s (20 units at
	/// 15 per second), each later leg about 2.7 s, roughly 39 s in all.
	/// </summary>
	IEnumerator helpArrowMove(int dir){
		counter = 0;
		while(counter<15){
			if(dir == (int)directions.vertical){
				if(!arrowFlag){
					while(helpArrow.GetComponent<RectTransform>().localPosition.y>-20f) {
						helpArrow.GetComponent<RectTransform>().localPosition = new Vector3(helpArrow.GetComponent<RectTransform>().localPosition.x,helpArrow.GetComponent<RectTransform>().localPosition.y-incrementValue*Time.deltaTime*60f,helpArrow.GetComponent<RectTransform>().localPosition.z);
						yield return null;
					}
					arrowFlag = true;
					counter++;
				}
				else{
					while(helpArrow.GetComponent<RectTransform>().localPosition.y<20f) {
						helpArrow.GetComponent<RectTransform>().localPosition = new Vector3(helpArrow.GetComponent<RectTransform>().localPosition.x,helpArrow.GetComponent<RectTransform>().localPosition.y+incrementValue*Time.deltaTime*60f,helpArrow.GetComponent<RectTransform>().localPosition.z);
						yield return null;
					}	
					arrowFlag = false;
					counter++;
				}
			}
			else if(dir == (int)directions.horizontal){
				if(!arrowFlag){
					while(helpArrow.GetComponent<RectTransform>().localPosition.x>-20f) {
						helpArrow.GetComponent<RectTransform>().localPosition = new Vector3(helpArrow.GetComponent<RectTransform>().localPosition.x-incrementValue*Time.deltaTime*60f,helpArrow.GetComponent<RectTransform>().localPosition.y,helpArrow.GetComponent<RectTransform>().localPosition.z);
						yield return null;
					}
					arrowFlag = true;
					counter++;
				}
				else{
					while(helpArrow.GetComponent<RectTransform>().localPosition.x<20f) {
						helpArrow.GetComponent<RectTransform>().localPosition = new Vector3(helpArrow.GetComponent<RectTransform>().localPosition.x+incrementValue*Time.deltaTime*60f,helpArrow.GetComponent<RectTransform>().localPosition.y,helpArrow.GetComponent<RectTransform>().localPosition.z);
						yield return null;
					}	
					arrowFlag = false;
					counter++;
				}
			}
			
		}

		HelpMenu.SetActive(false);
		StartCoroutine(HideMenu());
		yield return null;
	}

	public IEnumerator HideMenu(){

		// Parks the board at y 1000 instead of deactivating it; clearing the flag lets Update show
		// the next queued message.
		GetComponent<RectTransform>().localPosition = new Vector2(4f,1000f);
		messageText.text = string.Empty;
		messageDisplayed = false;
		yield return null;
	}

	/// <summary>
	/// Shows the board and waits the entry's duration in whole seconds before the hide check.
	/// </summary>
	public IEnumerator hudMessage(int index){
		StartCoroutine(showMenu());
		yield return new WaitForSeconds(kind[index].duration);
		// A message that has since taken the board keeps it until its own time is up.
		if(messageText.text == kind[index].phrase)
			StartCoroutine(HideMenu());
		yield return null;
	}

	/// <summary>
	/// position indexes arrowPositions, angle indexes arrowAngles and direction picks the bounce
	/// axis; only tutorial entries set these three.
	/// </summary>
	[SerializeField]
	public class Message{
		public string phrase;
		public int duration;
		public int position;
		public categories category;
		public polarities polarity;
		public color color;
		public angles angle;
		public directions direction;
		public priorities priority;

		/// <summary>
		/// Default entry: empty phrase, 3 seconds, station category, neutral, blue, low priority.
		/// </summary>
		public Message(){
			phrase = string.Empty;
			duration = 3;
			category = categories.station;
			polarity = polarities.neutral;
			color = color.blue;
			priority = priorities.low;
		}

		public Message(string _phr,int _dur,categories _cat,polarities _pol, color _col,priorities _pri){
			phrase = _phr;
			duration = _dur;
			category = _cat;
			polarity = _pol;
			color = _col;
			priority = _pri;
		}

		/// <summary>
		/// Tutorial constructor: priority is not assigned, so it keeps the enum default, low.
		/// </summary>
		public Message(string _phr,int _dur,categories _cat,polarities _pol, color _col,angles _angle,int _pos,directions _dir){
			phrase = _phr;
			duration = _dur;
			category = _cat;
			polarity = _pol;
			color = _col;
			angle = _angle;
			position = _pos;
			direction = _dir;
		}
	}

	/// <summary>
	/// Indexed by message id; ids not assigned in init (0, 1, 7, 14 to 21, 33 to 40) keep the
	/// default empty message.
	/// </summary>
	public Message[] kind = new MessageSystem.Message[51];
	/// <summary>
	/// Static list of pending ids, front first, shared by all instances.
	/// </summary>
	public static List<int> queue = new List<int>();
	/// <summary>
	/// One flag per tutorial hint: all false when help is required this session, otherwise all
	/// true.
	/// </summary>
	public static bool[] helpDisplayed = new bool[10];
	public Color32[] colors = new Color32[10];

	/// <summary>
	/// Must run before messages are queued: it builds the table, finds the HUD and help objects by
	/// name, hides the board, empties the queue and decides whether help arrows are shown. Any
	/// exception is passed to FeatureManager, and the rest of the setup is skipped.
	/// </summary>
	public void init(){
		try{
			for(int i=0;i<51;i++){
				kind[i] = new Message();
			}
			colors = new Color32[]{
				//0 yellow				
				new Color32(255,207,0,255),
				//1 red
				new Color32(208,16,3,255),
				//2 green
				new Color32(3,240,72,255),
				//3 blue
				new Color32(50,83,159,255),
				//4 maroon
				new Color32(182,90,84,255),
				//5 grey
				new Color32(73,73,73,255),
				//6 greener
				new Color32(0,152,1,255),
				//7 orange
				new Color32(202,93,22,255),
				//8 white
				new Color32(255,255,255,255),
				//9 lightBlue
				new Color32(76,161,178,255)
			};

			hints = PlayerPrefs.GetInt("advanced2");
			tutorial = PlayerPrefs.GetInt ("advanced3");

			messageBoardY[0] = 638;
			messageBoardY[1] = 572;
			messageBoardY[2] = 531;
			messageBoardY[3] = 469;
			//hud

			messageText = GameObject.Find ("message_Text").GetComponent<Text>();
			// Starts hidden so messageDisplayed is false and Update can show the first queued id.
			StartCoroutine(HideMenu());
			SelectLanguage.changeFont (messageText);
			queue.Clear();
			queue.TrimExcess();

			//signal
			kind[2] = new Message("BROKE SIGNAL",3,categories.signal,polarities.negative,color.red,priorities.medium);
			kind[3] = new Message("GOOD GOING",3,categories.signal,polarities.positive,color.green,priorities.low);
	
			//station
			kind[4] = new Message("NEXT STOP",3,categories.station,polarities.neutral,color.blue,priorities.low);
			kind[5] = new Message("REACHED",3,categories.station,polarities.positive,color.blue,priorities.medium);
			kind[6] = new Message("APPROACHING STATION",7,categories.station,polarities.neutral,color.blue,priorities.medium);
			kind[8] = new Message("STATION MISSED",3,categories.station,polarities.negative,color.grey,priorities.medium);
			kind[9] = new Message("WAIT FOR GREEN LIGHT",3,categories.signal,polarities.neutral,color.yellow,priorities.low);

			//speed
			kind[10] = new Message("OVERSPEEDING",3,categories.speed,polarities.neutral,color.orange,priorities.low);

			//lose & win case
			kind[11] = new Message("SKIPPED TARGET STATION; END OF SIMULATION",5,categories.lose,polarities.neutral,color.red,priorities.high);
			kind[12] = new Message("EMERGENCY BRAKE APPLIED",2,categories.speed,polarities.negative,color.red,priorities.low);
			kind[13] = new Message("CRASHED INTO BUFFER; END OF SIMULATION",5,categories.lose,polarities.neutral,color.red,priorities.high);
			kind[22] = new Message("SIMULATION SUCCESSFULLY COMPLETED",5,categories.win,polarities.neutral,color.greener,priorities.high);

			//route clearance
			kind[23] = new Message("WAIT FOR PASSENGERS TO BOARD THE TRAIN",6,categories.station,polarities.neutral,color.blue,priorities.low);
			kind[24] = new Message("PASSENGERS HAVE BOARDED; YOU MAY PROCEED",3,categories.route,polarities.neutral,color.lightBlue,priorities.low);
			kind[25] = new Message("PASSENGERS HAVE BOARDED; WAIT FOR ROUTE TO BE CLEARED",2,categories.route,polarities.negative,color.lightBlue,priorities.low);
			kind[26] = new Message("YOUR ROUTE IS CLEAR; YOU MAY PROCEED",3,categories.route,polarities.positive,color.lightBlue,priorities.low);

			//track change
			kind[27] = new Message("TRACK CHANGER AHEAD; REDUCE SPEED TO 30",3,categories.trackChange,polarities.neutral,color.maroon,priorities.low);

			//type C train
			kind[28] = new Message("GOODS ARE BEING LOADED INTO THE TRAIN",10,categories.station,polarities.neutral,color.blue,priorities.low);
			kind[29] = new Message("TRACK CHANGER AHEAD",3,categories.trackChange,polarities.neutral,color.maroon,priorities.low);
			kind[30] = new Message("GOODS HAVE BEEN LOADED; YOU MAY PROCEED",3,categories.route,polarities.neutral,color.lightBlue,priorities.low);
			
			//lose case 2
			kind[31] = new Message("YOU HAVE WANDERED OFF YOUR ROUTE; END OF SIMULATION.",5,categories.lose,polarities.neutral,color.red,priorities.high);

			kind[32] = new Message("CRASHED INTO BUFFER",5,categories.station,polarities.neutral,color.red,priorities.medium);

			//help
			for(int i=0;i<arrowPositions.Length;i++){
				arrowPositions[i] = GameObject.Find ("arrowPos"+i).transform.localPosition;
			}
			
			// Rotations listed in the order of the angles enum: up, down, left, right.
			arrowAngles[0] = new Vector3(0f,0f,0f);
			arrowAngles[1] = new Vector3(0f,0f,180f);
			arrowAngles[2] = new Vector3(0f,0f,90f);
			arrowAngles[3] = new Vector3(0f,0f,270f);

            skipHelp = GameObject.Find("skipHelp");
			HelpMenu = GameObject.Find ("HelpMenu");
			helpArrow = GameObject.Find ("helpArrow");
			arrowParent = GameObject.Find ("arrowParent");
			// The help panel is found while active, then hidden until a tutorial message shows it.
			HelpMenu.SetActive(false);

			kind[41] = new Message("WAITING VIEW SHOWS TRAINS CURRENTLY OCCUPYING YOUR ROUTE",3,categories.tutorial,polarities.neutral,color.white,angles.right,0,directions.horizontal);
			kind[42] = new Message("MAINTAIN SPEED BELOW 30 KMPH DURING TRACK CHANGE",3,categories.tutorial,polarities.neutral,color.white,angles.right,1,directions.horizontal);
			kind[43] = new Message("PUSH ACCELERATOR UP TO MOVE TRAIN",3,categories.tutorial,polarities.neutral,color.white,angles.up,2,directions.vertical);
			kind[44] = new Message("ALWAYS DRIVE WITHIN SPEED LIMITS TO AVOID DERAILMENT",3,categories.tutorial,polarities.neutral,color.white,angles.down,3,directions.vertical);
			kind[45] = new Message("NOT STOPPING AT RED SIGNAL WILL END THE SIMULATION",3,categories.tutorial,polarities.neutral,color.white,angles.left,4,directions.horizontal);
			kind[46] = new Message("STOP THE TRAIN WHEN DISTANCE IS LESS THAN 15",3,categories.tutorial,polarities.neutral,color.white,angles.down,5,directions.vertical);
			kind[47] = new Message("REACH NEXT STATION IN TIME",3,categories.tutorial,polarities.neutral,color.white,angles.up,6,directions.vertical);
			kind[48] = new Message("USE OF EMERGENCY BRAKE RESULTS IN PENALTY",3,categories.tutorial,polarities.neutral,color.white,angles.left,7,directions.horizontal);
			kind[49] = new Message("TO REVERSE THE TRAIN STOP AND PRESS HERE",3,categories.tutorial,polarities.neutral,color.white,angles.right,8,directions.horizontal);
			kind[50] = new Message("REVERSE THE TRAIN TO REACH THE MISSED STATION",3,categories.tutorial,polarities.neutral,color.white,angles.right,9,directions.horizontal);

			// Help arrows appear in the first five sessions counted by helpCounter, or once more
			// when advanced3 is 1; advanced3 is reset so that applies a single time.
			if(PlayerPrefs.GetInt("helpCounter") < 5){
			PlayerPrefs.SetInt ("helpCounter",PlayerPrefs.GetInt("helpCounter")+1);
				helpRequired = true;
			}
			if(tutorial == 1){
				tutorial = 0;
				PlayerPrefs.SetInt ("advanced3",0);
				helpRequired = true;
			}

			for(int i=0;i<helpDisplayed.Length;i++){
				if(helpRequired){
					helpDisplayed[i] = false;
				}
				else{
					helpDisplayed[i] = true;
				}
			}

		}
		catch(Exception e){
			FeatureManager.handleException(e.StackTrace.ToString());
		}
	}

	/// <summary>
	/// Acts only while the player's game state is playing. Example: queue [4,10], both low, plus 8,
	/// medium, becomes [8], and the board is hidden so 8 shows next frame; a high id clears
	/// everything before being added, and a low id is just appended.
	/// </summary>
	public void messageQueue(int index){
		try{
			if(Game.playerTrainManager.gameState == GameState.playing){
				if(kind[index].priority == priorities.medium){
					for(int i=0;i<queue.Count;i++){
						if(kind[queue[i]].priority == priorities.low){
							queue.RemoveAt (i);
							// Steps back so the element shifted into slot i is checked too.
							i--;
						}
					}
					if(messageDisplayed){
						StartCoroutine(HideMenu());
					}
				}
				else if(kind[index].priority == priorities.high){
					queue.Clear();	
					if(messageDisplayed){
						StartCoroutine(HideMenu());
					}
				}
				queue.Add (index);
			}
		}

		catch(Exception e){
			FeatureManager.handleException(e.StackTrace.ToString());
		}
	}

	/// <summary>
	/// Moves the board to the y for the current aspect ratio.
	/// </summary>
	public IEnumerator showMenu(){
		GetComponent<RectTransform>().localPosition = new Vector2(4f,messageBoardY[InputController.aspectRatio]);
		yield return null;
	}

	/// <summary>
	/// Fills the board from the table entry; the sound index follows the polarities order, so
	/// positive plays AS[0], negative plays AS[1] and neutral plays nothing.
	/// </summary>
	public void showMessage(int index){
		try{
			messageText.text = kind[index].phrase;
			messageBG.color = colors[(int)kind[index].color];
			messageSymbol.sprite = categorySymbols[(int)kind[index].category];
			if(kind[index].polarity!= polarities.neutral){
				UISoundManager.AS[(int)kind[index].polarity].Play();
			}
			// Ids 32 and 13, the buffer crashes, add their own sounds.
			if(index == 32){
				UISoundManager.AS[3].Play();
			}
			if(index == 13){
				UISoundManager.AS[4].Play();
			}
			// Set before branching so Update shows nothing else until HideMenu clears it.
			messageDisplayed = true;
			// Ids above 40 are tutorial hints: the arrow is placed, rotated and bounced from the
			// entry, or the board is hidden at once when help is off.
			if(index>40){
				if(helpRequired){
					
				arrowParent.GetComponent<RectTransform>().localPosition = arrowPositions[kind[index].position];
				helpArrow.GetComponent<RectTransform>().localEulerAngles = arrowAngles[(int)kind[index].angle];
				HelpMenu.SetActive(true);
                    // The skip button is shown only in the session where helpCounter is 2.
                    if(PlayerPrefs.GetInt("helpCounter") == 2)
                        skipHelp.SetActive(true);
				StartCoroutine(helpArrowMove((int)kind[index].direction));
				}
				else{
					StartCoroutine(HideMenu());
				}
			}

			else{
				// With hints off (advanced2 is 0), only ids 5, 11, 13, 22 and 31 (station reached,
				// the win and the lose endings) are displayed; any other id is dropped by hiding
				// at once.
				if(hints == 0){
					if(index == 5 || index == 11 || index == 13 || index == 22 || index == 31){
						StartCoroutine(hudMessage(index));
					}
					else{
						StartCoroutine(HideMenu());
					}
				}
				else{
					StartCoroutine(hudMessage(index));
				}
			}
		}
		catch(Exception e){
			FeatureManager.handleException(e.StackTrace.ToString());
		}
	}

	// Update is called once per frame
	
	void Update (){

		// Shows at most one message per frame and removes it from the front; showMessage sets
		// messageDisplayed, so the next one waits.
		if(queue.Count>0 && !messageDisplayed){
			showMessage(queue[0]);
			queue.RemoveAt(0);
			queue.TrimExcess();
		}
	}

}
