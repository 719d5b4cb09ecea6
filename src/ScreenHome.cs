/*
 * Runs the title screen. ShowNow fills in the saved current and top scores, picks the arrow sprite
 * by mode and master index, counts a label up to 99, slides the arrow in, fades the widgets and
 * starts a looping tap prompt. A tap on start sets transitionIndex to 1, exposed through
 * ScreenIndex; HideNow slides the arrow away, fades everything and sets it to 2. The whole screen
 * also slides sideways by sideMenuMovePosition to reveal a side menu, and clickBlock keeps further
 * taps out until the slide completes. The Android back button closes the menu if it is open and
 * otherwise quits.
 */
using UnityEngine;
using System.Collections;
using GameAnalyticsSDK;

public class ScreenHome : MonoBehaviour,IScreens
{
	
	public UIWidget bgMenu;
	public UIWidget btnMenu;
	public UIWidget btnStart;
	public UIWidget imgLogo;
	public UIWidget imgArrow;
	public UIWidget imgScoreSaved;
	public UIWidget imgScoreTop;
	public UIWidget txtScoreSaved;
	public UIWidget txtScoreTop;
	public UIWidget txtTap;
	public UILabel txt99;
	public UIWidget txtMastermode;

	protected bool inTransition = false;
	protected bool outTransition = false;
	protected bool clickBlock = false;
	
	/// <summary>
	/// 0 while showing, 1 after ClickStart and 2 after HideNow finishes; exposed through
	/// ScreenIndex.
	/// </summary>
	protected int transitionIndex = 0;
	
	private TweenAlpha animTap;
	private BackgroundItem bgLinesItem;
	private BackgroundPlate bgPlate;

	/// <summary>
	/// Negative x offset for the screen while the menu is open, computed in Start.
	/// </summary>
	private int sideMenuMovePosition;

	private bool isMenuOpen = false;
	
	public bool InTransition(){
		return inTransition;
	}
	public bool OutTransition(){
		return outTransition;
	}
	public bool IsActive(){
		return gameObject.activeInHierarchy;
	}
	
	/// <summary>
	/// Each time the screen is enabled, it waits for the next physics step, then makes the widgets
	/// pixel perfect and refreshes the resolution lock.
	/// </summary>
	void OnEnable() {
		StartCoroutine(fixScreen());
	}
	IEnumerator fixScreen(){
		yield return new WaitForFixedUpdate();
		retinaProUtil.sharedInstance.refreshAllWidgetsPixelPerfect(gameObject);

		ResolutionLocker resL = FindObjectOfType(typeof(ResolutionLocker)) as ResolutionLocker;
		resL.Refresh();
	}

	
	void Start() {

		Debug.Log("screen size "+Screen.width+" x "+Screen.height);

		// The field starts at 0, so the offset is the menu collider width minus the start button
		// width. For example, a 1200-wide button and a 100-wide collider give -1100.
		sideMenuMovePosition -=btnStart.GetComponent<UIWidget>().width;
		sideMenuMovePosition +=(int)btnMenu.GetComponent<BoxCollider2D>().size.x;
		
		// Clamped so the screen never slides more than 1100 units; for example, -1300 becomes
		// -1100.
		if(sideMenuMovePosition < -1100){
			sideMenuMovePosition = -1100;
		}

		// The side menu gets the positive width.
		GetComponentInChildren<ScreenSideMenu>().setWidth(sideMenuMovePosition*-1);
		
		// The side menu is moved right by half the start button width, keeping its y and zeroing
		// its z.
		float reposmod = btnStart.GetComponent<UIWidget>().width/2f;

		GetComponentInChildren<ScreenSideMenu>().gameObject.transform.localPosition 
		= new Vector3(reposmod,GetComponentInChildren<ScreenSideMenu>().gameObject.transform.localPosition.y,0);

		// The side menu's close event calls SwipeMenu, which acts only when the requested state
		// differs from the current one.
		bgMenu.GetComponent<ScreenSideMenu>().onCloseMenu += SwipeMenu;

		
		bgLinesItem = gameObject.GetComponentInChildren<BackgroundItem>();
		bgLinesItem.Enable();
		
		bgPlate =FindObjectOfType(typeof(BackgroundPlate)) as BackgroundPlate;

	}
	
	
	public void Show(){
		gameObject.SetActive(true);
		StartCoroutine(ShowNow());
	}
	protected virtual IEnumerator ShowNow(){

		inTransition = true;
		clickBlock = true;
		transitionIndex = 0;

		Debug.Log("HOME SHOW");
		
		GameAnalytics.NewDesignEvent("View:Home");
		
		// Outside master mode the arrow always uses sprite 0; in master mode the sprite name
		// carries the master index.
		if(PlayerPrefs.GetInt("MASTERMODE",0) == 0){
			imgArrow.GetComponentInChildren<UISprite>().spriteName = "g_home-arrow-0";
			
		}else{
			
			int mIndex = MasterIndexUtil.GetIndex();
			imgArrow.GetComponentInChildren<UISprite>().spriteName = "g_home-arrow-"+mIndex;
			
		}
		
		int scoreCurrent = PlayerPrefs.GetInt("SCORE_CURRENT",0);
		int scoreTop = 0;
		
		// The top score shown comes from the key for the current mode.
		if(PlayerPrefs.GetInt("MASTERMODE",0) == 0){
			
			scoreTop = PlayerPrefs.GetInt("SCORE_TOP",0);
		}else{
			
			
			scoreTop = PlayerPrefs.GetInt("SCORE_TOP_MASTER",0);
		}
		
		
		txtScoreSaved.GetComponent<UILabel>().text=""+scoreCurrent;
		txtScoreTop.GetComponent<UILabel>().text=""+scoreTop;
		
		txt99.text = "0";

		
		
		yield return new WaitForSeconds(0.8f);
		
		imgLogo.FadeIn(0.5f,0f);
		imgArrow.FadeIn(1f,0.5f);
		txt99.GetComponent<UIWidget>().FadeIn(0.5f,0f);
		
		// updateNumbers is driven from 0 to 99 over 1.3 s while the arrow moves to local y 0 over
		// 1.4 s.
		iTween.ValueTo(gameObject,iTween.Hash("from", 0f,
                                              "to", 99f,
		                                      "time", 1.3f,
		                                      "onupdate","updateNumbers"));
		
		iTween.MoveTo(imgArrow.gameObject,iTween.Hash("islocal", true,
		                                             "y",0,
		                                             "time", 1.4f, 
		                                             "easetype","easeInOutQuad"));
		
		yield return new WaitForSeconds(1.5f);
		
		btnMenu.FadeIn(0.5f,0f);
		
		// Score badges fade in only for non-zero scores. In master mode the saved-score badge is
		// replaced by the master mode label.
		if(scoreTop > 0){
			imgScoreTop.FadeIn(0.5f,0f);
		}


		
		if(PlayerPrefs.GetInt("MASTERMODE",0) == 0){
			if(scoreCurrent > 0){
				imgScoreSaved.FadeIn(0.5f,0f);
			}
		}else{
			txtMastermode.FadeIn(0.5f,0f);
		}

		
		// Fades the tap prompt to full alpha. On finish, changeDirection starts a loop that
		// reverses the fade after a 0.5 s pause.
		animTap = TweenAlpha.Begin(txtTap.gameObject,0.5f,1f);
		EventDelegate.Add(animTap.onFinished,changeDirection);
		
		yield return new WaitForSeconds(0.5f);
		
		// The back handler is added only once the intro is over; HideNow removes it.
		gameObject.GetComponent<AndroidBack>().OnTrigger += OnAndroidBackTrigger;
		
		ButtonHelper.FixColors(btnMenu.gameObject);


		inTransition = false;
		clickBlock = false;
	}
	void updateNumbers(float val){
		
		int inVal =(int) val;
		
		txt99.text = ""+inVal;
	}
	
	/// <summary>
	/// When called directly rather than from HideNow, this sets all widgets to alpha 0. In both
	/// cases the arrow is moved instantly to y -1500, so the next ShowNow slides it up to 0.
	/// </summary>
	public void HideFirst(){

		if(!outTransition){

			btnMenu.FadeOut(0f,0f);
			imgLogo.FadeOut(0f,0f);
			imgArrow.FadeOut(0f,0f);
			imgScoreTop.FadeOut(0f,0f);
			imgScoreSaved.FadeOut(0f,0f);
			txtTap.FadeOut(0f,0f);
			txt99.GetComponent<UIWidget>().FadeOut(0f,0f);
			txtMastermode.FadeOut(0f,0f);
		}
		
		outTransition = false;
		
		iTween.MoveTo(imgArrow.gameObject,iTween.Hash("islocal", true,
		                                              "y",-1500, 
		                                              "time", 0f ));
		
		gameObject.SetActive(false);
	}
	public void Hide(){

		StartCoroutine(HideNow());

	}
	protected virtual IEnumerator HideNow(){

		// An open side menu is closed before hiding.
		if(isMenuOpen){
			ClickMenu();
		}

		Debug.Log("HOME HIDE");
		
		outTransition = true;
		clickBlock = true;
		
		gameObject.GetComponent<AndroidBack>().OnTrigger -= OnAndroidBackTrigger;
		
		StopCoroutine("changeDirectionDelay");
		
		// Unhooking changeDirection and disabling the tween end the tap prompt loop;
		// changeDirectionDelay also checks outTransition.
		EventDelegate.Remove(animTap.onFinished,changeDirection);
		animTap.enabled = false;
		
		float out_spd = 0.5f;
		
		// The background plate is shown as the home widgets fade out.
		bgPlate.Show();
		

		TweenAlpha.Begin(txtTap.gameObject, out_spd, 0f);
		
		btnMenu.FadeOut(out_spd,0f);
		imgLogo.FadeOut(out_spd,0f);
		imgScoreSaved.FadeOut(out_spd,0f);
		imgScoreTop.FadeOut(out_spd,0f);
		txtTap.FadeOut(out_spd,0f);
		txt99.GetComponent<UIWidget>().FadeOut(out_spd,0f);
		txtMastermode.FadeOut(out_spd,0f);
		
		yield return new WaitForSeconds(0.2f);
		
		
		// 0.2 s in, the arrow flies up to y 1500 over 0.8 s, and it starts fading 0.3 s after
		// that.
		iTween.MoveTo(imgArrow.gameObject,iTween.Hash("islocal", true,
		                                              "y",1500, 
		                                              "time", 0.8f,
		                                              "easetype","easeInQuad"));
		
		yield return new WaitForSeconds(0.3f);
		
		imgArrow.FadeOut(out_spd,0f);
		
		yield return new WaitForSeconds(out_spd);
		// transitionIndex becomes 2 only after every fade has finished.
		transitionIndex = 2;
		clickBlock = false;
		HideFirst();
	}

	private void changeDirection(){
		if(outTransition){return;}
		StartCoroutine(changeDirectionDelay());
	}
	private IEnumerator changeDirectionDelay(){
		
		yield return new WaitForSeconds(0.5f);
		
		if(outTransition){yield break;}
		
		// Flips the fade direction: at full alpha it plays back toward 0, otherwise forward to 1.
		// Each finish calls changeDirection again.
		if(animTap.value == 1){
			animTap.PlayReverse();
		}else{
			animTap.PlayForward();
		}
	}
	
	public int ScreenIndex(){
		return transitionIndex;
	}

	private void OnAndroidBackTrigger() {

		Debug.Log("Android back: is menu open: "+isMenuOpen);
		
		if(isMenuOpen){
			SwipeMenu(true);
		}else{
			Application.Quit();
		}
		
	}
	
	/// <summary>
	/// Ignored during the intro or a menu slide, and with the menu open a tap only closes it.
	/// Otherwise it plays a sound, blocks further taps and sets transitionIndex to 1; the screen
	/// itself stays up.
	/// </summary>
	public void ClickStart(){

		Debug.Log("Click:"+inTransition+", bl: "+clickBlock+", isMenuOpen: "+isMenuOpen);

		if(inTransition){return;}
		if(clickBlock){return;}
		
		if(isMenuOpen){
			ClickMenu();
			return;
		}
		
		SoundEffectPlayer.Instance.PlayWithCooldown(0.03f, PrefabAudioManager.Instance.gameSuccess,SoundEffectChannels.Game, 0.2f);
		
		clickBlock = true;
		transitionIndex = 1;

	}

	/// <summary>
	/// Moves the menu only toward the requested state: true closes an open menu and false opens a
	/// closed one; otherwise nothing happens.
	/// </summary>
	public void SwipeMenu(bool doClose){
		
		if(doClose && isMenuOpen == true){
			ClickMenu();
		} else if(!doClose && isMenuOpen == false){
			ClickMenu();
		}
	}

	/// <summary>
	/// Toggles the side menu by sliding the whole screen over 0.5 s, to x 0 when closing and to
	/// sideMenuMovePosition when opening. clickBlock stays set until iTween calls ClickMenuComplete
	/// on this object.
	/// </summary>
	public void ClickMenu(){
		
		if(inTransition){return;}
		if(clickBlock){return;}
		
		clickBlock = true;
		

		
		int moveToX = 0;
		
		if(isMenuOpen){
			moveToX = 0;
			isMenuOpen = false;
		}else{

			moveToX = sideMenuMovePosition;
			isMenuOpen = true;
			
			bgMenu.GetComponent<ScreenSideMenu>().BeforeOpen();
		}

		iTween.MoveTo(gameObject,iTween.Hash("islocal", true,
		                                                  "x",moveToX, 
		                                                  "time", 0.5f,
		                                                  "easetype","easeInOutQuad",
		                                                  "oncomplete","ClickMenuComplete",
		                                                  "oncompletetarget",gameObject));
		Debug.Log("Menu change: is open: "+isMenuOpen);
	}
	
	private void ClickMenuComplete(){
		
		clickBlock = false;
	}
	
	/// <summary>
	/// Wipes all saved data, tears down the resource pool and reloads scene 0.
	/// </summary>
	public void DebugClearPrefs(){
		
		PlayerPrefs.DeleteAll();
		ResourcePool.Destroy();
		Application.LoadLevel(0);
	}
	
	/// <summary>
	/// Sets the UNLOCKED_AD flag, then reloads scene 0 the same way.
	/// </summary>
	public void DebugUnlockAds(){
		
		PlayerPrefs.SetInt("UNLOCKED_AD",1);
		ResourcePool.Destroy();
		Application.LoadLevel(0);
	}


}
