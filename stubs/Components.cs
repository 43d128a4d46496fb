// Stand-in for the Unity engine's built-in components and assets (Rigidbody, colliders,
// Renderer, Material, Mesh, ParticleSystem, Animator, AudioSource, Light, Camera): not Unity,
// only the members the game's scripts and the start call. Nothing is drawn or heard; the
// components keep the state the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}

	// Bodies move by their velocity at each fixed step; no gravity, no bounce.
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.fixedDeltaTime; }
		public void AddTorque(Vector3 torque) { if (!isKinematic) angularVelocity += torque / mass * Time.fixedDeltaTime; }
		public void WakeUp() { }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public Material sharedMaterial { get { return material; } set { material = value; } }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public void SetFloat(string property, float value) { floats[property] = value; }
		public float GetFloat(string property) { float v; return floats.TryGetValue(property, out v) ? v : 0; }
		public void SetTextureOffset(string property, Vector2 offset) { offsets[property] = offset; }
		public Vector2 GetTextureOffset(string property) { Vector2 v; return offsets.TryGetValue(property, out v) ? v : new Vector2(0, 0); }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Texture2D : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true, isPlaying;
		public void Play(bool withChildren = true) { isPlaying = true; }
	}

	// A clip's end event: when a bool turns true, clipEndMessage is sent clipLength seconds later
	// if the bool is still set.
	public class Animator : Behaviour
	{
		public string clipEndMessage;
		public float clipLength = 1;
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }

		public void SetBool(string name, bool value)
		{
			bool was = GetBool(name);
			bools[name] = value;
			if (value && !was && clipEndMessage != null)
				Engine.After(clipLength, () => { if (gameObject && GetBool(name)) gameObject.SendMessage(clipEndMessage); });
		}

		public void Rebind() { bools.Clear(); }
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}

	public class Camera : Behaviour
	{
		public float farClipPlane = 1000;
		public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }
	}
}
