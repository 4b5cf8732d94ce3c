using UnityEngine;
using Xunit;

/// <summary>One short test a job. The engine stand-in is static, so these run one at a time in this one class.</summary>
public class GameTests {
	public GameTests () {
		Engine.Reset();
	}

	[Fact]
	public void ParticleRemovesItsObjectAfterDestroyTimeOfScaledTime () {
		new GameObject("Spark").AddComponent<ParicleDestroyScript>().destroyTime = 0.5f;
		Engine.Run(0.45f);
		Assert.NotNull(GameObject.Find("Spark"));
		Engine.Run(0.1f);
		Assert.Null(GameObject.Find("Spark"));

		new GameObject("FrozenSpark").AddComponent<ParicleDestroyScript>();
		Time.timeScale = 0;
		Engine.Run(2);
		Assert.NotNull(GameObject.Find("FrozenSpark"));
	}
}
