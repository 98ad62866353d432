// Stand-in for the Unity engine's animation, sound and rendering components: they keep their state and
// print what a player would hear or see. Not the engine; art and sounds are blank placeholders.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1;
		public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetFloat(string name, float value) { parameters[name] = value; }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetTrigger(string name) { parameters[name] = true; Debug.Log("Animation: " + name); }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		public bool isPlaying;

		public void Play() { isPlaying = true; }

		public void PlayOneShot(AudioClip clip)
		{
			if (!mute) Debug.Log("Sound: " + clip.name);
		}
	}

	public class Sprite : Object
	{
	}

	public class Material : Object
	{
		public Vector2 mainTextureOffset;
		public Color color;
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public Material material = new Material();
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
			Debug.Log("Effect: " + name);
		}

		public void Stop() { isPlaying = false; }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}
}
