using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Starts the example at level 0 and plays typed lines into it, as a user would.
/// </summary>
public abstract class Play {
	protected Play () {
		UnityEngine.Random.seed = 7;
		Host.Start ();
	}

	protected string Run (params string[] lines) {
		return string.Concat (lines.Select (Host.Run));
	}

	protected static T Get<T> (string name) where T : Component {
		return GameObject.Find (name).GetComponent<T> ();
	}

	// What the lines log to the console.
	protected string Log (params string[] lines) {
		StringWriter output = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (output);
		try {
			Run (lines);
		} finally {
			Console.SetOut (console);
		}
		return output.ToString ();
	}

	// From level 0, through the Danderyd page's button, as a user reaches the hospital.
	protected void ToHospital (Action beforeStart = null) {
		Run ("call Map Danderyd", "call Canvas_Danderyd SceneChange");
		Assert.Equal ("Sjukhuset", Application.loadedLevelName);
		if (beforeStart != null) {
			beforeStart ();
		}
		Run ("wait 0.1");
	}
}
