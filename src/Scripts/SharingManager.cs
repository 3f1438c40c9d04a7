/*
 * Connects PlayMaker global variables and FSM events to the Facebook SDK. Awake starts SDK setup,
 * and the public methods log in, check login state, upload a locally saved PNG, or share a link
 * with a title and an image. The results come back through SDK callbacks. These callbacks write
 * the global booleans bIsFacebookLogin and bIsFacebookShareSuccessful, and on a cancelled login or
 * a finished photo upload they also send an event to the "Facebook Sharing Manager" FSM on the
 * _FACEBOOK object. The posting methods share linkURL, imageURL and splitter, so SetImageUrl must
 * run before a post for a new image to be used.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using HutongGames.PlayMaker;
using UnityEngine.UI;
/// <summary>
/// Sharing manager.
/// </summary>
public class SharingManager : MonoBehaviour {

	/// <summary>
	/// Optional on-screen label; SetDebugText writes to it only when consoleOnly is false and it is
	/// assigned.
	/// </summary>
	public Text debug;

	//Variable Decleration
	public string linkURL = "https://play.google.com/store/apps/details?id=com.example.kindnessapp";
	/// <summary>
	/// Image shown by both PostToFacebook and PostWithPicture; SetImageUrl replaces it at runtime.
	/// </summary>
	public string imageURL = "http://www.sharing-host.example/games/fbimages/share-image.jpg";
	/// <summary>
	/// Separates the parts of the tempData strings passed to PostToFacebook and PostWithPicture.
	/// </summary>
	public char splitter = ':';

	/// <summary>
	/// Name of a PlayMaker global string whose value, not this name, becomes the file name of the
	/// image that ShareImage reads.
	/// </summary>
	string username = "fUserName";
	string pngExtention = ".png";
	/// <summary>
	/// Initializes the Facebook SDK, then sets up the initial calls.
	/// </summary>
	void Awake()
	{
		// SetInit runs as the SDK's init callback, so FB calls made before it fires may find the
		// SDK uninitialized.
		FB.Init(SetInit);
	}
	/// <summary>
	/// Sets the image URL.
	/// </summary>
	/// <param name="url">URL.</param>
	public void SetImageUrl(string url)
	{
		SetDebugText (" Set Image Url Started ", true);
		imageURL = url;
		SetDebugText ("Set Image url Ended ", true);
	}
	/// <summary>
	/// Checks the login and updates the "bIsFacebookLogin" global variable
	/// </summary>
	public void CheckLogin()
	{
		SetDebugText (" Check Login Started ", true);
		// Mirrors FB.IsLoggedIn into the global FSM bool so PlayMaker states can branch on it;
		// AuthCallBack calls this after every login attempt.
		FsmBool isFacebookLogin = FsmVariables.GlobalVariables.FindFsmBool("bIsFacebookLogin");
		if (FB.IsLoggedIn) 
		{
			isFacebookLogin.Value = true;
			SetDebugText("Variable bIsFacebookLogin = "+FsmVariables.GlobalVariables.GetFsmBool ("bIsFacebookLogin").Value, true);
		}
		else 
		{
			isFacebookLogin.Value = false;
			SetDebugText("Variable bIsFacebookLogin = "+FsmVariables.GlobalVariables.GetFsmBool ("bIsFacebookLogin").Value, true);
		}
		SetDebugText (" Variable isFacebookLogin =  " + isFacebookLogin.Value, true);
		SetDebugText (" Check Login Ended ", true);
	}
	/// <summary>
	/// Logins the facebook.
	/// </summary>
	public void Login() {
		SetDebugText(" Facebook Login Started ",true);
		if (FB.IsLoggedIn) {
			SetDebugText(" user is already logged in",true);
		}else{
			SetDebugText(" user is not logged in",true);
			List<string> permissions = new List<string>();
			permissions.Add("user_friends");
			permissions.Add("public_profile");
			permissions.Add("email");
			permissions.Add("publish_actions");
			SetDebugText (" Asking for login permission",true);
			// Requests only publish_actions; the outcome arrives later in AuthCallBack, so the
			// next log line does not mean login finished.
			FB.LogInWithPublishPermissions(new List<string>(){ "publish_actions"} , AuthCallBack);
			SetDebugText(" Facebook Login Ended ",true);
		}
	}
	/// <summary>
	/// Sets up Intial Calls
	/// </summary>
	private void SetInit(){
		SetDebugText (" Set Init Started ", true);
		// Check Weather Facebook SDK is initialized  
		if (FB.IsInitialized) {
			SetDebugText (" Facebook component is initialized ",true);
			// Activate the Facebook Code for Logger
			FB.ActivateApp();
		}
		
		if (FB.IsLoggedIn) {
			SetDebugText (" User has successfully Logged in to Facebook ", true);
		}
		SetDebugText (" Set Init Ended ", true);
	}
	/// <summary>
	/// Shares the image.
	/// </summary>
	/// <param name="caption">Caption.</param>
	public void ShareImage(string caption) {
		SetDebugText (" Share Image Started", true);
		try
		{
			FsmString fileName = FsmVariables.GlobalVariables.FindFsmString(username);
			// Reads persistentDataPath/<value>.png, the same path WebCam.SaveImage writes. If the
			// file is missing, the read throws into the catch below, FB.API is never called, and
			// ShareCallBack never sends CONTINUE FSM.
			byte[] imageBytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/"+fileName.Value+pngExtention);
			WWWForm wwwForm = new WWWForm();
			wwwForm.AddField("caption", caption);
			wwwForm.AddBinaryData("image", imageBytes, "temp.png");
			// Posts the caption and PNG bytes as a photo upload; ShareCallBack receives the Graph
			// result.
			FB.API("me/photos", HttpMethod.POST, ShareCallBack, wwwForm);
		}catch(System.Exception e){
			SetDebugText(e.ToString(), true);
			Debug.Log("FB LOG :: error "+e);
		}
		SetDebugText (" Share Image Ended", true);
	}
	/// <summary>
	/// Posts to facebook.
	/// </summary>
	/// <param name="tempData">Temp data.</param>
	public void PostToFacebook(string tempData)
	{
		SetDebugText (" post to facebook started",true);
		string title = string.Empty;
		string description = string.Empty;
		// tempData must hold at least one splitter. For example, "Kind:Do good" gives title "Kind"
		// and description "Do good". An empty string still shares, with an empty title and
		// description.
		if (tempData.Length > 0) {
			title = tempData.Split (splitter) [0];   // Its Title
			description = tempData.Split (splitter) [1]; // This Is Description
			Debug.Log("The title is : "+title);
			Debug.Log("The Description  is : "+description);
		} else {
			SetDebugText("I did not got facebook data", true);
		}
		SetDebugText("before sharelink",true);
		SetDebugText ("Before Manually Setting ImageURL = "+imageURL, true);
		SetDebugText ("After Manually Setting ImageURL = "+imageURL, true);
		SetDebugText (title, true);
		SetDebugText (description, true);
		// linkURL and imageURL must parse as absolute URIs, or the Uri constructors throw before
		// the share starts.
		FB.ShareLink(new System.Uri(linkURL) , title, description, new System.Uri(imageURL), DealWithSharing);
		SetDebugText (imageURL, true);
		SetDebugText("after sharelink",true);
		SetDebugText (" post to facebook ended",true);
	}

	/// <summary>
	/// Posts the with picture.
	/// </summary>
	/// <param name="tempData">Temp data.</param>
	public void PostWithPicture(string tempData)
	{
		SetDebugText (" post with picture started",true);
		SetDebugText(tempData, true);
		string title = string.Empty;
		string linkName = string.Empty;
		string caption = string.Empty;
		// Needs at least two splitters. For example, "A:B:C" gives title A, caption B and linkName
		// C. Note that FeedShare takes linkName before caption.
		if (tempData.Length > 0) {
			title = tempData.Split (splitter) [0]; 
			caption = tempData.Split (splitter) [1];
			linkName = tempData.Split (splitter) [2];
			SetDebugText(title, true);
			SetDebugText(caption, true);
			SetDebugText(linkName, true);
		}

		SetDebugText("User is logged in",true);
		System.Uri linkUrl = new System.Uri(linkURL);
		FB.FeedShare(string.Empty, linkUrl, title, linkName, caption, new System.Uri(imageURL), "Hello 123 check", DealWithSharing);
		SetDebugText (" post to facebook Ended",true);
	}

	/// <summary>
	/// Shares the call back.
	/// </summary>
	/// <param name="result">Result.</param>
	void ShareCallBack (IGraphResult result)
	{
		SetDebugText ("ShareCallBack started", true);
		// Both callbacks write this same global, so it reflects whichever share finished last.
		FsmBool ShareSuccessful = FsmVariables.GlobalVariables.FindFsmBool("bIsFacebookShareSuccessful");

		IDictionary<string, object> dictionary = result.ResultDictionary;
		
		// Cancelled or errored results count as failures. These messages pass consoleOnly false,
		// so they also show on the debug label.
		if (result.Cancelled) {
			ShareSuccessful.Value = false;
			SetDebugText("Result is called", false);
		} else if (result.Error != null) {
			ShareSuccessful.Value = false;
			SetDebugText("Error : "+result.Error, false);
		}else{
			ShareSuccessful.Value = true;
		}
		SetDebugText("bIsFacebookShareSuccessful = "+ShareSuccessful, false);
		if (result.Error != null) {
			SetDebugText(result.Error, false);
		} else {
			SetDebugText(result.RawResult, false);
		}
		// Resumes the FSM after every upload result, whether it succeeded or failed.
		GobackToCotinueFacebook ();
		SetDebugText ("ShareCallBack ended", true);
	}

	/// <summary>
	/// Deals the with sharing.
	/// </summary>
	/// <param name="result">Result.</param>
	private void DealWithSharing(IShareResult result) {
		// To Show or to deal with any error or succes in posting to facebook
		SetDebugText ("Deal With Sharing started", true);
		FsmBool ShareSuccessful = FsmVariables.GlobalVariables.FindFsmBool("bIsFacebookShareSuccessful");
		
		IDictionary<string, object> dictionary = result.ResultDictionary;
		
		if (result.Cancelled) {
			ShareSuccessful.Value = false;
		}else if(string.Empty.Equals(dictionary["posted"].ToString()) || "false".Equals(dictionary["posted"].ToString())){
			ShareSuccessful.Value = false;
		}else{
			ShareSuccessful.Value = true;
		}
		
		if (result.Error != null) 
		{
			SetDebugText(result.Error, true);
		} 
		else 
		{
			// We can see the all information 
			SetDebugText(result.RawResult, true);
		}
		SetDebugText ("Deal With Sharing Ended", true);
	}

	/// <summary>
	/// Auths the call back.
	/// </summary>
	/// <param name="result">Result.</param>
	void AuthCallBack (ILoginResult result) {

		SetDebugText ("Auth CallBack started", true);
		CheckLogin ();
		if (result.Cancelled) {
			// Only a cancelled login restarts the FSM flow; successful and errored logins rely on
			// CheckLogin updating bIsFacebookLogin.
			GobackToFacebookExecution();
		}
		SetDebugText ("Auth CallBack Ended", true);
	}

	/// <summary>
	/// Gobacks to facebook execution. [Login]
	/// </summary>
	private void GobackToFacebookExecution()
	{
		GameObject go = GameObject.Find ("_FACEBOOK");
		PlayMakerFSM sharingFsm = null;
		if(go != null){
			PlayMakerFSM[] fsms = go.GetComponents<PlayMakerFSM>();
			foreach(PlayMakerFSM fsm in fsms){
				// Picks the first FSM with this name on _FACEBOOK; if either the object or the FSM
				// is missing, nothing is sent and nothing is logged.
				if(fsm.FsmName.Equals("Facebook Sharing Manager")){
					sharingFsm = fsm;
					break;
				}
			}
			if(sharingFsm != null){
				sharingFsm.SendEvent("START FB EXECUTION");
			}
		}
	}

	/// <summary>
	/// Gobacks to cotinue facebook. [Post,Share Image]
	/// </summary>
	private void GobackToCotinueFacebook()
	{
		SetDebugText ("GobackToCotinueFacebook Started", true);
		GameObject go = GameObject.Find ("_FACEBOOK");
		PlayMakerFSM sharingFsm = null;
		if(go != null){
			PlayMakerFSM[] fsms = go.GetComponents<PlayMakerFSM>();
			foreach(PlayMakerFSM fsm in fsms){
				if(fsm.FsmName.Equals("Facebook Sharing Manager")){
					sharingFsm = fsm;
					break;
				}
			}
			if(sharingFsm != null){
				// Same lookup as GobackToFacebookExecution, but this one logs when the object or
				// FSM is missing.
				sharingFsm.SendEvent("CONTINUE FSM");
			}else{
				SetDebugText("Sharing Fsm is null", true);
			}
		}else{
			SetDebugText("No Game Object Found With name _FACEBOOK", true);
		}
		SetDebugText ("GobackToCotinueFacebook Ended", true);
	}
	/// <summary>
	/// Sets the debug text. Only For Central Text Purpose
	/// </summary>
	/// <param name="debugMessage">Debug message.</param>
	private void SetDebugText(string debugMessage,bool consoleOnly = false)
	{
		// True sends to the console only; false also overwrites the label, so it shows just the
		// latest message.
		if (consoleOnly) {
			Debug.Log ("FB Log :: "+debugMessage);
		}else{
			if(debug !=null)
			{
				debug.text = "FB Log :: "+debugMessage;
		    }
			Debug.Log ("FB Log :: "+debugMessage);
		}
	}
}
