using UnityEngine;
using Xunit;

public class HospitalTests : Play {
	AnimationControl Control { get { return Get<AnimationControl> ("AnimationControl"); } }

	[Fact]
	public void TimelineClickMovesTheStageOn () {
		ToHospital ();
		Assert.Contains ("Box (x:152, y:718, width:120, height:30)", Run ("show"));
		Run ("click 387 724");
		Assert.Equal (1, Control.GetCurrentState ());
		Assert.Contains ("Box (x:302, y:718, width:120, height:30)", Run ("show"));
	}
}
