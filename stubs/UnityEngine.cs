// Stand-in for the Unity engine (UnityEngine): only the members that src/Scripts and the example call.
// Texture2D holds real pixels and hands PNG work on to BigGustave; each WebCamTexture device is a PNG file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BigGustave;

namespace UnityEngine
{
	/// <summary>
	/// A script on a GameObject.
	/// </summary>
	public class MonoBehaviour
	{
	}

	/// <summary>
	/// An object of the scene, holding components.
	/// </summary>
	public class GameObject
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		readonly List<MonoBehaviour> components = new List<MonoBehaviour>();
		public string name;

		public GameObject(string name)
		{
			this.name = name;
			objects.Add(this);
		}

		/// <summary>
		/// Finds the newest object of that name, or null.
		/// </summary>
		public static GameObject Find(string name)
		{
			return objects.FindLast(gameObject => gameObject.name == name);
		}

		/// <summary>
		/// Adds a component and calls its Awake, as the engine does.
		/// </summary>
		public T AddComponent<T>() where T : MonoBehaviour, new()
		{
			T component = new T();
			components.Add(component);
			typeof(T).GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
			return component;
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Application
	{
		/// <summary>
		/// The folder for the app's files: the current directory unless set.
		/// </summary>
		public static string persistentDataPath = Environment.CurrentDirectory;
	}

	public enum DeviceOrientation { Unknown, Portrait, LandscapeLeft, LandscapeRight, FaceUp }

	public static class Input
	{
		/// <summary>
		/// How the phone is held: LandscapeLeft unless set, or named by the DEVICE_ORIENTATION environment variable.
		/// </summary>
		public static DeviceOrientation deviceOrientation = Enum.TryParse(Environment.GetEnvironmentVariable("DEVICE_ORIENTATION"), out DeviceOrientation orientation) ? orientation : DeviceOrientation.LandscapeLeft;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;
	}

	public class Transform
	{
		public Quaternion rotation;
	}

	public class RectTransform : Transform
	{
		public Vector3 localEulerAngles;
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public enum TextureFormat { ARGB32 }

	/// <summary>
	/// An image: width × height pixels, row by row from the bottom-left corner.
	/// </summary>
	public class Texture
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		protected Color[] pixels = new Color[0];

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		/// <summary>
		/// Takes the size and pixels of a PNG image; false for bytes that are no PNG.
		/// </summary>
		protected bool Decode(byte[] data)
		{
			Png png;
			try
			{
				png = Png.Open(data);
			}
			catch (Exception)
			{
				return false;
			}
			width = png.Width;
			height = png.Height;
			pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					Pixel pixel = png.GetPixel(x, height - 1 - y);
					pixels[y * width + x] = new Color(pixel.R / 255f, pixel.G / 255f, pixel.B / 255f, pixel.A / 255f);
				}
			}
			return true;
		}
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>
		/// The format and the mip chain are ignored.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
		{
		}

		/// <summary>
		/// Unity clamps or repeats coordinates outside the image; here an x past the width reads
		/// the next row, and anything else past the array throws.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			pixels[y * width + x] = color;
		}

		public void SetPixels(Color[] colors)
		{
			pixels = (Color[])colors.Clone();
		}

		/// <summary>
		/// Uploads the pixels to the graphics card: nothing to do here.
		/// </summary>
		public void Apply()
		{
		}

		/// <summary>
		/// Unity also loads JPG; here only PNG bytes give true.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			return Decode(data);
		}

		public byte[] EncodeToPNG()
		{
			PngBuilder builder = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
			{
				for (int x = 0; x < width; x++)
				{
					Color color = GetPixel(x, y);
					builder.SetPixel(new Pixel(ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a), false), x, height - 1 - y);
				}
			}
			return builder.Save();
		}

		static byte ToByte(float value)
		{
			return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
		}
	}

	public struct WebCamDevice
	{
		public string name;
	}

	/// <summary>
	/// The device's camera: each device is a PNG file, whose image is the frame while it plays.
	/// </summary>
	public class WebCamTexture : Texture
	{
		public static WebCamDevice[] devices = new WebCamDevice[0];
		readonly string deviceName;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Always 0 here, while Unity reports the camera's rotation.
		/// </summary>
		public int videoRotationAngle { get { return 0; } }

		public WebCamTexture(string deviceName)
		{
			this.deviceName = deviceName;
		}

		public void Play()
		{
			isPlaying = Decode(File.ReadAllBytes(deviceName));
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	/// <summary>
	/// A form for a web request: the fields and files added.
	/// </summary>
	public class WWWForm
	{
		public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();

		public void AddField(string fieldName, string value)
		{
			fields[fieldName] = value;
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			files[fieldName] = contents;
		}
	}
}
