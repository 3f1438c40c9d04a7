// What SharingManager and WebCam do, through the scene that the example builds.
// The stand-ins keep global state, so the tests run one at a time.
using System;
using System.IO;
using Facebook.Unity;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneTests : IDisposable
{
	/// <summary>
	/// Everything written to the console collects here once the constructor redirects output, and
	/// Debug.Log writes to the console, so the tests can read what the scene logged.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	readonly Scene scene;
	readonly string photo;

	public SceneTests()
	{
		Console.SetOut(log);
		// Each test gets a new temporary folder as persistentDataPath, so a photo saved in one
		// test is never found by another; Dispose removes it.
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		photo = Path.Combine(Application.persistentDataPath, "player.png");
		// The orientation and CancelLogin are static and outlive a test, so both are reset before
		// the scene loads; a test that needs other values sets them afterwards.
		Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
		FB.CancelLogin = false;
		// The devices are listed front then back, and the tests expect their frames to be 4 and 3
		// pixels wide.
		string cameras = Path.Combine(AppContext.BaseDirectory, "cameras");
		// AddComponent calls Awake, and Load then calls WebCam.Start, so the SDK is already
		// initialised when the constructor returns, as the first test checks.
		scene = Scene.Load("player", new[] { Path.Combine(cameras, "front.png"), Path.Combine(cameras, "back.png") });
	}

	public void Dispose()
	{
		Directory.Delete(Application.persistentDataPath, true);
	}

	/// <summary>
	/// FindFsmBool makes a missing global on first use, so a flag no code has set reads false.
	/// </summary>
	static FsmBool Global(string name)
	{
		return FsmVariables.GlobalVariables.FindFsmBool(name);
	}

	Color[] Frame()
	{
		// GetPixels returns a copy, so a frame taken here is a snapshot for comparing.
		return scene.webCam.currentImage.texture.GetPixels();
	}

	[Fact]
	public void StartUpInitialisesTheSdkAndRunsSetInit()
	{
		Assert.True(FB.IsInitialized);
		Assert.Contains(" Facebook component is initialized ", log.ToString());
	}

	[Fact]
	public void LoginIsCheckedIntoTheGlobalAndNotAskedTwice()
	{
		scene.Command("CheckLogin");
		Assert.False(Global("bIsFacebookLogin").Value);
		scene.Command("Login");
		Assert.True(Global("bIsFacebookLogin").Value);
		scene.Command("Login");
		Assert.Contains("user is already logged in", log.ToString());
	}

	[Fact]
	public void CancelledLoginGoesBackToFacebookExecution()
	{
		FB.CancelLogin = true;
		scene.Command("Login");
		Assert.False(Global("bIsFacebookLogin").Value);
		Assert.Contains("Facebook Sharing Manager :: event START FB EXECUTION", log.ToString());
	}

	[Fact]
	public void ShareImageUploadsTheSavedPhotoWithItsCaption()
	{
		scene.Command("StartStopCamera");
		scene.Command("SaveImage");
		scene.Command("Login");
		// Global flags are static and keep their values across tests, so the flag is cleared
		// first; the later True then shows that this share set it.
		Global("bIsFacebookShareSuccessful").Value = false;
		scene.Command("ShareImage Kindness day");
		Assert.True(Global("bIsFacebookShareSuccessful").Value);
		// The Graph API answer holds each form field, and each file as its size in bytes, as JSON;
		// the test expects that text in debug.text.
		Assert.Contains("\"caption\":\"Kindness day\",\"image\":\"" + new FileInfo(photo).Length + " bytes\"", scene.sharingManager.debug.text);
		Assert.Contains("Facebook Sharing Manager :: event CONTINUE FSM", log.ToString());
	}

	[Fact]
	public void ShareImageLoggedOutIsRefused()
	{
		scene.Command("StartStopCamera");
		scene.Command("SaveImage");
		// Set true first so that the refusal has to clear it.
		Global("bIsFacebookShareSuccessful").Value = true;
		scene.Command("ShareImage Kindness day");
		Assert.False(Global("bIsFacebookShareSuccessful").Value);
		Assert.DoesNotContain("caption", scene.sharingManager.debug.text);
	}

	[Fact]
	public void ShareImageWithNoPhotoLogsTheError()
	{
		scene.Command("Login");
		scene.Command("ShareImage Kindness day");
		Assert.Contains("FileNotFoundException", log.ToString());
		Assert.Contains(" Share Image Ended", log.ToString());
	}

	[Fact]
	public void PostToFacebookSharesTheLinkWithTitleDescriptionAndImage()
	{
		Global("bIsFacebookShareSuccessful").Value = false;
		scene.Command("SetImageUrl http://images.example/kind.jpg");
		// Command splits only at the first space, so "Be kind:Share a smile" arrives as one
		// argument; the colon parts become title and description.
		scene.Command("PostToFacebook Be kind:Share a smile");
		Assert.True(Global("bIsFacebookShareSuccessful").Value);
		Assert.Contains("\"title\":\"Be kind\",\"description\":\"Share a smile\",\"photo\":\"http://images.example/kind.jpg\"", log.ToString());
	}

	[Fact]
	public void PostToFacebookWithNoDataStillShares()
	{
		Global("bIsFacebookShareSuccessful").Value = false;
		scene.Command("PostToFacebook");
		Assert.Contains("I did not got facebook data", log.ToString());
		Assert.True(Global("bIsFacebookShareSuccessful").Value);
	}

	[Fact]
	public void PostWithPictureOpensTheFeedDialogWithItsParts()
	{
		Global("bIsFacebookShareSuccessful").Value = false;
		// The JSON keeps the order of FeedShare's pairs, name then caption then description, so
		// the third part, "Kindness app", is the caption.
		scene.Command("PostWithPicture Be kind:Share a smile:Kindness app");
		Assert.True(Global("bIsFacebookShareSuccessful").Value);
		Assert.Contains("\"name\":\"Be kind\",\"caption\":\"Kindness app\",\"description\":\"Share a smile\"", log.ToString());
	}

	[Fact]
	public void StartStopCameraPlaysIntoCurrentImageAndStops()
	{
		scene.Command("StartStopCamera");
		WebCamTexture camera = (WebCamTexture)scene.webCam.currentImage.texture;
		Assert.True(camera.isPlaying);
		// Width 4 is front.png, the first device.
		Assert.Equal(4, camera.width);
		scene.Command("StopWebCam");
		Assert.False(camera.isPlaying);
		Assert.Null(scene.webCam.currentImage.texture);
	}

	[Fact]
	public void SwitchCameraRestartsOnTheNextAndWrapsToTheFirst()
	{
		scene.Command("StartStopCamera");
		scene.Command("SwitchCamera");
		Assert.Equal(3, scene.webCam.currentImage.texture.width);
		// A second switch gives width 4 again: with two devices the index wraps back to the first.
		scene.Command("SwitchCamera");
		Assert.Equal(4, scene.webCam.currentImage.texture.width);
	}

	[Fact]
	public void SaveImageWritesTheFrameAndShowsItInThePreview()
	{
		scene.Command("StartStopCamera");
		scene.Command("SaveImage");
		Texture2D saved = new Texture2D(1, 1);
		Assert.True(saved.LoadImage(File.ReadAllBytes(photo)));
		// LoadImage decodes into the same bottom-left row order that Frame returns, so equal
		// arrays mean the same upright image.
		Assert.Equal(Frame(), saved.GetPixels());
		Assert.Equal(Frame(), scene.webCam.previewImage.texture.GetPixels());
		// Held any other way, the frame is saved as it is, not the last one.
		Input.deviceOrientation = DeviceOrientation.Portrait;
		scene.Command("SwitchCamera");
		scene.Command("SaveImage");
		saved.LoadImage(File.ReadAllBytes(photo));
		Assert.Equal(Frame(), saved.GetPixels());
	}

	[Fact]
	public void SaveImageWhenLandscapeRightTurnsTheFrame180Degrees()
	{
		Input.deviceOrientation = DeviceOrientation.LandscapeRight;
		scene.Command("StartStopCamera");
		scene.Command("SaveImage");
		Texture2D saved = new Texture2D(1, 1);
		saved.LoadImage(File.ReadAllBytes(photo));
		Color[] frame = Frame();
		// Reversing a bottom-left, row-by-row array moves pixel (x, y) to (width−1−x, height−1−y),
		// a 180° turn; for a 2×1 image, [a, b] becomes [b, a].
		Array.Reverse(frame);
		Assert.Equal(frame, saved.GetPixels());
	}

	[Fact]
	public void SaveImageWithTheCameraOffDoesNothing()
	{
		scene.Command("SaveImage");
		// With no camera playing there is no file to read and no preview texture.
		Assert.False(File.Exists(photo));
		Assert.Null(scene.webCam.previewImage.texture);
	}
}
