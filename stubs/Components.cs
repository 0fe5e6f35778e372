// Stand-in for the Unity engine, written for this game's scripts: sound, animation, physics flags,
// rendering and navigation components. It is not Unity's code; sounds and animations are printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;

        public void Play() => Console.WriteLine($"{gameObject.name} plays {clip?.name}");

        public void Stop() => Console.WriteLine($"{gameObject.name} stops its sound");

        public void PlayOneShot(AudioClip clip) => Console.WriteLine($"{gameObject.name} plays {clip.name} once");
    }

    public class Animation : Component
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        string playing;

        public AnimationState this[string name] => states.TryGetValue(name, out var state) ? state : states[name] = new AnimationState();

        // Playing the clip that already plays goes on with it.
        public void Play(string animation)
        {
            if (animation != playing) Console.WriteLine($"{gameObject.name} animates {animation}");
            playing = animation;
        }
    }

    public class AnimationState
    {
        public float speed = 1;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class BoxCollider : Component
    {
        public bool enabled = true;
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }
}

namespace UnityEngine.AI
{
    // Moves straight towards its destination at speed, each frame.
    public class NavMeshAgent : Component
    {
        public float speed = 3.5f;
        Vector3? destination;

        public void SetDestination(Vector3 target) => destination = target;

        internal void Move()
        {
            if (destination is not Vector3 target) return;
            float distance = Vector3.Distance(target, transform.position), step = speed * Time.deltaTime;
            transform.position = distance <= step ? target : transform.position + (target - transform.position) * (step / distance);
        }
    }
}
