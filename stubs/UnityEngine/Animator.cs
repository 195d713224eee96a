// Stand-in for Unity's engine: Animator, AnimatorStateInfo, RuntimeAnimatorController (not the real engine).
// No state machine runs: parameters are kept, and the host sets the current state and transition flag.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	public struct AnimatorStateInfo
	{
		readonly string name;

		public AnimatorStateInfo(string name) { this.name = name ?? ""; }

		/// <summary>True for the full name ("Base Layer.Run") or, when the state was set without a layer, its short name.</summary>
		public bool IsName(string n)
		{
			if (n == null || string.IsNullOrEmpty(name)) return false;
			return n == name || n.EndsWith("." + name) && name.IndexOf('.') < 0;
		}
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;

		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, int> ints = new Dictionary<string, int>();
		HashSet<string> triggers = new HashSet<string>();
		Dictionary<int, float> weights = new Dictionary<int, float>();
		Dictionary<int, string> states = new Dictionary<int, string>();
		bool inTransition;

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		/// <summary>A trigger parameter reads as true while set.</summary>
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) ? v : triggers.Contains(name); }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void SetLayerWeight(int layer, float weight) { weights[layer] = weight; }
		public float GetLayerWeight(int layer) { float v; return weights.TryGetValue(layer, out v) ? v : layer == 0 ? 1f : 0f; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			string s;
			return new AnimatorStateInfo(states.TryGetValue(layer, out s) ? s : "");
		}
		public bool IsInTransition(int layer) { return inTransition; }

		// Host side (not Unity API).
		/// <summary>Sets the current state of a layer, e.g. "Base Layer.Attack".</summary>
		public void SetState(string name, int layer = 0) { states[layer] = name; }
		public void SetInTransition(bool value) { inTransition = value; }
		public bool IsTriggerSet(string name) { return triggers.Contains(name); }

		protected internal override Component CloneComponent()
		{
			var a = (Animator)base.CloneComponent();
			a.floats = new Dictionary<string, float>(floats);
			a.bools = new Dictionary<string, bool>(bools);
			a.ints = new Dictionary<string, int>(ints);
			a.triggers = new HashSet<string>(triggers);
			a.weights = new Dictionary<int, float>(weights);
			a.states = new Dictionary<int, string>(states);
			return a;
		}
	}
}
