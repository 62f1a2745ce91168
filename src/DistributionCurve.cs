/*
 * Maps an input between start and stop onto evenly spaced sample values. It clamps the input,
 * normalizes it to 0..1 and linearly interpolates between the two neighbouring samples; the static
 * test checks a two-sample ramp.
 */
using UnityEngine;
using NUnit.Framework;

[TestFixture(new float[] {0f, 1f})]
public class DistributionCurve  {
	float[] values;
	float start;
	float stop = 1f;
	float scale = 1f;
	public DistributionCurve(float[] values){
		this.values = values;
		scale = 1f/(values.Length-1);
	}
	public DistributionCurve(float[] values, float start, float stop){
		this.values = values;
		this.start = start;
		this.stop = stop;
		scale = 1f/(values.Length-1);
	}
	
	public float GetPoint(float point){
		point = Mathf.Clamp(point, start, stop);
		point = (point - start)/(stop - start);
		int index = (int)((point)*(values.Length-1));
		// Only an input equal to stop reaches the last index, which has no right neighbour.
		// Example: {0,1} at 0.5 gives index 0, scale 1, lerp 0.5, result 0.5.
		if(index == values.Length-1){
			return values[index];
		}
		float lerp = (point - index*scale)/scale;
		return values[index] + lerp*(values[index+1] - values[index]);
	}
	
	[Test]
	public static void Test(){
		DistributionCurve curve = new DistributionCurve(new float[] {0f,1f});
		Assert.AreEqual(curve.GetPoint(0f), 0f);
		Assert.AreEqual(curve.GetPoint(0.5f), 0.5f);
		Assert.AreEqual(curve.GetPoint(1f), 1f);
	}
}
