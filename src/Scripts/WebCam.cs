using UnityEngine;
using System.IO;
using UnityEngine.UI;
using HutongGames.PlayMaker;

public class WebCam : MonoBehaviour
{
	//Device cameras
	int currentCamIndex = 0;
	WebCamTexture tex;
	public RawImage currentImage;
	public RawImage previewImage;
	//Camera start/stop-text
	public Text startStopText;
	Texture2D capturedTexture;
	public DeviceOrientation myDeviceOrientation;
	string username = "fUserName";
	string pngExtention = ".png";
	Quaternion quatRotation;
	Vector3 rotationVector = new Vector3(0f,0f,0f); 

	// Use this for initialization
	public void Start()
	{
		GetLatestDeviceOrientation ();
		quatRotation = new Quaternion ();
		quatRotation.eulerAngles = new Vector3(0f,0f,0f);

	}

	/// <summary>
	/// Starts the web cam.
	/// </summary>
	void StartWebCam ()
	{
		// currentCamIndex must be a valid device index. With no cameras this indexing throws.
		WebCamDevice cam = WebCamTexture.devices[currentCamIndex];
		tex = new WebCamTexture(cam.name);
		//Output the texture on a gameobject (plane, mesh, cube ...)
		currentImage.texture = tex;
		currentImage.transform.rotation = quatRotation;
		tex.Play();
	}

	/// <summary>
	/// Stops the web cam.
	/// </summary>
	public void StopWebCam ()
	{
		if(tex != null && tex.isPlaying) {
			currentImage.texture = null;
			tex.Stop ();
			tex = null;
		}
	}

	/// <summary>
	/// The toggle is keyed on tex being null. StopWebCam clears tex only when it was playing.
	/// </summary>
	public void StartStopCamera(){
		if(tex != null)
		{
			StopWebCam();
		}else{
			StartWebCam();
		}
	}

	/// <summary>
	/// Switchs the camera.
	/// </summary>
	public void SwitchCamera()
	{
		//Switch between cameras when pressing the shiftCameraSceneButton-Button
		if(WebCamTexture.devices.Length > 0) {
			currentCamIndex++;
			// The index wraps, so with 2 devices it goes 0 → 1 → 0.
			currentCamIndex %= WebCamTexture.devices.Length;
			//Stop current camera if it's playing
			if(tex != null) {
				StopWebCam();
				// StopWebCam has cleared tex, so this call starts the newly selected device.
				StartStopCamera();
			}
		}
	}

	/// <summary>
	/// Gets the latest device orientation. [ From The Phone]
	/// </summary>
	void GetLatestDeviceOrientation()
	{
		myDeviceOrientation = Input.deviceOrientation;
	}

	/// <summary>
	/// Flips the texture horizontal.
	/// </summary>
	/// <returns>The texture horizontal.</returns>
	/// <param name="original">Original.</param>
	Texture2D FlipTextureHorizontal(Texture2D original)
	{
		Texture2D flipped = new Texture2D(original.width, original.height);
		
		int xN = original.width;
		int yN = original.height;
		
		
		for (int i = 0; i < xN; i++)
		{
			for (int j = 0; j < yN; j++)
			{
				flipped.SetPixel(xN - i - 1, j, original.GetPixel(i, j));
			}
		}
		flipped.Apply();
		
		return flipped;
	}

	/// <summary>
	/// Flips the texture vertical.
	/// </summary>
	/// <returns>The texture vertical.</returns>
	/// <param name="original">Original.</param>
	Texture2D FlipTextureVertical(Texture2D original)
	{
		Texture2D flipped = new Texture2D(original.width, original.height);
		
		int xN = original.width;
		int yN = original.height;
		
		
		for (int i = 0; i < xN; i++)
		{
			for (int j = 0; j < yN; j++)
			{
				flipped.SetPixel(i, yN - j - 1, original.GetPixel(i, j));
			}
		}
		flipped.Apply();
		
		return flipped;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update(){
		GetLatestDeviceOrientation();
		if (tex == null) {
			return;
		}
		// This counter-rotates the preview by the reported video angle, so an angle of 90 sets z
		// to -90.
		rotationVector.z = -tex.videoRotationAngle;
		currentImage.rectTransform.localEulerAngles = rotationVector;
	}

	/// <summary>
	/// Saves the image. - CAM Image Not Here.
	/// </summary>
	public void SaveImage()
	{
		if (tex != null) {
			switch (myDeviceOrientation) 
			{
			case DeviceOrientation.LandscapeLeft :
			// Any orientation other than LandscapeRight is copied unchanged.
			default :
				capturedTexture = new Texture2D(tex.width, tex.height);
				capturedTexture.SetPixels(tex.GetPixels());
				capturedTexture.Apply();
				break;
			case DeviceOrientation.LandscapeRight :
				//If Landscape Right ( home Button towards Left) Make it Left. 
				capturedTexture = new Texture2D(tex.width, tex.height);
				capturedTexture.SetPixels(tex.GetPixels());
				capturedTexture.Apply();
				
				// A horizontal flip followed by a vertical flip is a 180° rotation.
				capturedTexture = FlipTextureHorizontal(capturedTexture);
				capturedTexture = FlipTextureVertical(capturedTexture);
				break;
			}
			
			// The PNG is encoded from this ARGB32 copy without mipmaps.
			Texture2D copyTexture = new Texture2D(capturedTexture.width, capturedTexture.height, TextureFormat.ARGB32, false);
			copyTexture.SetPixels(capturedTexture.GetPixels());
			copyTexture.Apply();
			
			FsmString fileName = FsmVariables.GlobalVariables.FindFsmString(username);
			// This overwrites any earlier capture saved under the same global file name.
			System.IO.File.WriteAllBytes(Application.persistentDataPath + "/"+fileName.Value+pngExtention, copyTexture.EncodeToPNG());
			byte [] imageBytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/"+fileName.Value+pngExtention);
			Texture2D originalImage = new Texture2D(tex.width, tex.height);
			// LoadImage resizes the texture to the decoded PNG, so the size given above is
			// replaced.
			originalImage.LoadImage(imageBytes);
			previewImage.texture = originalImage;
		}
	}
}
