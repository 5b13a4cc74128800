// Stand-in for the rest of the Unity engine that the game's scripts call: values, rendering,
// physics triggers, camera, screen, audio, input, random, application, PlayerPrefs, Resources and
// an animation clip.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
	}

	public struct Bounds {
		public Vector3 size;
	}

	// A blank placeholder with a name.
	public class Sprite : Object {
	}

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
		public string sortingLayerName = "Default";

		// A sprite is 1 x 1, scaled by the object's localScale.
		public Bounds bounds {
			get { return new Bounds { size = new Vector3(transform.localScale.x, transform.localScale.y, 0f) }; }
		}
	}

	public class Collider2D : Behaviour {
	}

	// A 1 x 1 box scaled by localScale, centred on the position.
	public class BoxCollider2D : Collider2D {
		internal bool Overlaps(BoxCollider2D other) {
			Vector3 a = transform.position;
			Vector3 b = other.transform.position;
			return Math.Abs(a.x - b.x) < (Math.Abs(transform.localScale.x) + Math.Abs(other.transform.localScale.x)) / 2f
				&& Math.Abs(a.y - b.y) < (Math.Abs(transform.localScale.y) + Math.Abs(other.transform.localScale.y)) / 2f;
		}
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		// The first enabled camera tagged MainCamera.
		public static Camera main {
			get { return EngineHost.ActiveComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
		}
	}

	public static class Screen {
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public class AudioClip : Object {
	}

	// Plays nothing: it keeps which clip was started and whether it still plays.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = clip != null;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public static class Random {
		private static System.Random random = new System.Random();

		public static float value { get { return (float)random.NextDouble(); } }

		public static float Range(float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}

		public static void InitState(int seed) {
			random = new System.Random(seed);
		}
	}

	public enum KeyCode {
		X,
		Z,
	}

	public static class Input {
		// Down for the one frame after the player typed it.
		public static bool GetKeyDown(KeyCode key) {
			return EngineHost.keysDown.Contains(key);
		}
	}

	public enum SystemLanguage {
		English,
		Japanese,
	}

	public enum RuntimePlatform {
		LinuxPlayer,
		Android,
		IPhonePlayer,
	}

	public static class Application {
		// Japanese when LANG starts with "ja", else English.
		public static SystemLanguage systemLanguage {
			get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English; }
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static string persistentDataPath { get { return Path.Combine(AppContext.BaseDirectory, "PersistentData"); } }

		public static string streamingAssetsPath { get { return Path.Combine(EngineHost.AssetsPath, "StreamingAssets"); } }

		// At the end of the frame.
		public static void LoadLevel(string name) {
			EngineHost.LoadLevel(name);
		}

		public static void OpenURL(string url) {
			Console.WriteLine("OpenURL " + url);
		}
	}

	// Kept as key=value lines in a file under persistentDataPath, read on first use.
	public static class PlayerPrefs {
		private static Dictionary<string, int> values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, int> Values {
			get {
				if (values == null) {
					values = File.Exists(FilePath)
						? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1], CultureInfo.InvariantCulture))
						: new Dictionary<string, int>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) {
			int v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Values[key] = value;
		}

		public static void DeleteAll() {
			Values.Clear();
		}

		public static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
		}

		// Forgets what was not saved, as a restart of the player does.
		internal static void Unload() {
			values = null;
		}
	}

	public static class Resources {
		// Assets/Resources/path.txt as a prefab, or path.wav as an AudioClip; null when there is none.
		public static Object Load(string path) {
			return EngineHost.LoadResource(path);
		}
	}

	// Stands in for an animation clip: after its length it sends its event message to its object.
	public class Animator : Behaviour {
		public float length = 1f;
		public string message = string.Empty;
		private int frames;

		private void Update() {
			if (++frames == (int)Math.Round(length / EngineHost.frameTime)) {
				gameObject.SendMessage(message);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class MultilineAttribute : Attribute {
	}
}
