// Stand-in for PlayMaker (HutongGames.PlayMaker): its global variables, and state machines that log the events they get.
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// The global variables: each is made on first use, as the game's globals asset would declare it.
	/// </summary>
	public class FsmVariables
	{
		public static readonly FsmVariables GlobalVariables = new FsmVariables();
		readonly Dictionary<string, FsmBool> bools = new Dictionary<string, FsmBool>();
		readonly Dictionary<string, FsmString> strings = new Dictionary<string, FsmString>();

		public FsmBool FindFsmBool(string name)
		{
			if (!bools.ContainsKey(name))
				bools[name] = new FsmBool();
			return bools[name];
		}

		public FsmBool GetFsmBool(string name)
		{
			return FindFsmBool(name);
		}

		public FsmString FindFsmString(string name)
		{
			if (!strings.ContainsKey(name))
				strings[name] = new FsmString();
			return strings[name];
		}
	}

	public class FsmBool
	{
		public bool Value;

		public override string ToString()
		{
			return Value.ToString();
		}
	}

	public class FsmString
	{
		public string Value;
	}
}

/// <summary>
/// A state machine on a GameObject; its states are scene content, so it logs the events it gets.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
	public string FsmName;

	/// <summary>
	/// Here it only logs; in PlayMaker the event drives the state machine's transitions.
	/// </summary>
	public void SendEvent(string eventName)
	{
		Debug.Log("FSM " + FsmName + " :: event " + eventName);
	}
}
