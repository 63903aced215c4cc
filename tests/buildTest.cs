using UnityEngine;
using Xunit;

public class buildTest
{
	[Fact]
	public void destroyedObjectsCompareEqualToNull()
	{
		GameObject g = new GameObject("probe");
		Object.DestroyImmediate(g);
		Assert.True(g == null);
	}
}
