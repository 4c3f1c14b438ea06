// Every stage's opening talk loads from the dialogue data and runs from its first line to its choice window.
using System.Linq;
using UnityEngine;
using Xunit;

public class GameDataTests : GameTest
{
	[Fact]
	public void EveryStagesOpeningTalkRunsToItsChoice()
	{
		var bad = new System.Collections.Generic.List<string>();
		for (int n = 1; n <= 20; n++)
		{
			try
			{
				var s = StageScene.Start(n);
				s.AdvanceToChoice();
				var labels = s.ChooseButtons.Select(b => b.GetComponentInChildren<UILabel>().text);
				if (!labels.SequenceEqual(s.Character.GameData.SerifData.ChooseWord[n - 1].Text)) bad.Add(n + ": choice labels " + string.Join("/", labels));
				if (EngineHost.Errors.Count > 0) bad.Add(n + ": " + EngineHost.Errors[0]);
			}
			catch (System.Exception e) { bad.Add(n + ": " + e.Message + " " + string.Join(" / ", EngineHost.Errors)); }
		}
		Assert.True(bad.Count == 0, string.Join("\n", bad));
	}
}
