// Stand-in for the Unity engine (not Unity's code): textures, sprites, audio, Camera and
// CanvasGroup, written from Unity's documented behaviour. Nothing is drawn or heard: images are
// decoded/encoded with StbImageSharp/StbImageWriteSharp, and audio is reported through Engine.Report.
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		protected int w, h;

		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	// Pixels are kept as colours, row 0 at the bottom as in Unity.
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			w = width;
			h = height;
			pixels = new Color[w * h];
		}

		// Decodes a PNG/JPG and takes its size. Returns false if the data is not an image.
		public bool LoadImage(byte[] data)
		{
			ImageResult img;
			try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			w = img.Width;
			h = img.Height;
			pixels = new Color[w * h];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					int i = ((h - 1 - y) * w + x) * 4;
					pixels[y * w + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
				}
			return true;
		}

		public byte[] EncodeToJPG()
		{
			byte[] data = new byte[w * h * 4];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					Color c = pixels[y * w + x];
					int i = ((h - 1 - y) * w + x) * 4;
					data[i] = Byte(c.r);
					data[i + 1] = Byte(c.g);
					data[i + 2] = Byte(c.b);
					data[i + 3] = Byte(c.a);
				}
			using (MemoryStream ms = new MemoryStream())
			{
				new ImageWriter().WriteJpg(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, 75);
				return ms.ToArray();
			}
		}

		static byte Byte(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255); }

		// Reads from the screen, which is blank here: the area becomes opaque black.
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			for (int y = Math.Max(destY, 0); y < Math.Min(destY + (int)source.height, h); y++)
				for (int x = Math.Max(destX, 0); x < Math.Min(destX + (int)source.width, w); x++)
					pixels[y * w + x] = Color.black;
		}

		public void Apply() { }

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		public void SetPixels(Color[] colors)
		{
			if (colors.Length != pixels.Length) throw new ArgumentException("Texture2D.SetPixels: the array must hold width * height colours");
			Array.Copy(colors, pixels, pixels.Length);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100); }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
		}
	}

	public class AudioClip : Object
	{
		// Seconds.
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
		}
	}

	// Play/Stop are reported ("plays X", "stops X"); isPlaying lasts the clip's length (or until
	// Stop when looping).
	public class AudioSource : Behaviour
	{
		bool playing;
		double startTime;

		[field: SerializeField] public AudioClip clip { get; set; }
		[field: SerializeField] public bool loop { get; set; }

		public bool isPlaying
		{
			get { return playing && clip != null && enabled && gameObject.activeInHierarchy && (loop || Time.now - startTime < clip.length); }
		}

		public void Play()
		{
			if (clip == null) return;
			if (!enabled || !gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return;
			}
			playing = true;
			startTime = Time.now;
			Engine.Report("plays " + clip.name);
		}

		public void Stop()
		{
			if (isPlaying) Engine.Report("stops " + clip.name);
			playing = false;
		}
	}

	public class Camera : Behaviour
	{
		[field: SerializeField] public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		[field: SerializeField] public float orthographicSize { get; set; } = 5;
	}

	public class CanvasGroup : Behaviour
	{
		[field: SerializeField] public float alpha { get; set; } = 1;
		[field: SerializeField] public bool interactable { get; set; } = true;
	}
}
