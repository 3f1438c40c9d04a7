// The start: does the engine's and the state machines' part for SharingManager and WebCam.
using System;
using System.Linq;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene as Unity would load it, driven a command at a time.
/// </summary>
public class Scene
{
	public SharingManager sharingManager;
	public WebCam webCam;

	/// <summary>
	/// Loads the scene: "_FACEBOOK" with SharingManager and its state machine, the camera object, and the player's name.
	/// </summary>
	/// <param name="playerName">The value of the global string "fUserName".</param>
	/// <param name="cameras">The device's cameras: a PNG image each.</param>
	public static Scene Load(string playerName, string[] cameras)
	{
		// Both are set before any component is added, so Awake and Start already see the cameras
		// and the player's name.
		WebCamTexture.devices = cameras.Select(camera => new WebCamDevice { name = camera }).ToArray();
		FsmVariables.GlobalVariables.FindFsmString("fUserName").Value = playerName;
		Scene scene = new Scene();
		GameObject facebook = new GameObject("_FACEBOOK");
		scene.sharingManager = facebook.AddComponent<SharingManager>();
		scene.sharingManager.debug = new Text();
		facebook.AddComponent<PlayMakerFSM>().FsmName = "Facebook Sharing Manager";
		scene.webCam = new GameObject("WebCam").AddComponent<WebCam>();
		scene.webCam.currentImage = new RawImage();
		scene.webCam.previewImage = new RawImage();
		// Start is called by hand because AddComponent here runs only Awake.
		scene.webCam.Start();
		return scene;
	}

	/// <summary>
	/// Calls the public method named first in the line on SharingManager or WebCam, with the rest of the line
	/// as its argument, then runs WebCam.Update as the next frame. An exception is logged, as the engine does.
	/// </summary>
	public void Command(string line)
	{
		// At most two parts: "ShareImage Kindness day" gives the method "ShareImage" and the
		// argument "Kindness day".
		string[] words = line.Split(new[] { ' ' }, 2);
		// SharingManager is searched first, so a name declared on both goes to it. DeclaredOnly
		// keeps inherited members such as ToString from being commands.
		foreach (object target in new object[] { sharingManager, webCam })
		{
			MethodInfo method = target.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (method == null)
				continue;
			try
			{
				// A method taking a parameter gets "" when the line has no argument.
				method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { words.Length > 1 ? words[1] : "" });
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
			}
			// The frame runs only after a known command.
			webCam.Update();
			return;
		}
		Debug.Log("Unknown command: " + words[0]);
	}

	public static void Main(string[] args)
	{
		// The first argument is the player's name and each one after it is a camera's PNG path.
		Scene scene = Load(args[0], args.Skip(1).ToArray());
		string line;
		while ((line = Console.ReadLine()) != null)
			scene.Command(line);
	}
}
