// Stand-ins for the Asset Store scripts that the game names but does not hold: GoogleUniversalAnalytics (the
// analytics component, which only carries the game's version here), Forcefield (the shield effect, switched by
// RPC), EffectSettings and CollisionInfo (an effect's collision hook), glareFxClassic and NoiseEffect (camera
// effects) and NetworkInterpolatedTransform. Nothing is rendered or sent anywhere.
using UnityEngine;

public class GoogleUniversalAnalytics : MonoBehaviour
{
	public static GoogleUniversalAnalytics Instance;
	public string appVersion;

	void Awake() { Instance = this; }
}

public class Forcefield : MonoBehaviour
{
	[RPC]
	void ActivateShield() { }

	[RPC]
	void DeactivateShield() { }
}

public class CollisionInfo
{
	public RaycastHit Hit;
}

public class EffectSettings : MonoBehaviour
{
	public void OnCollisionHandler(CollisionInfo info) { }
}

public class glareFxClassic : MonoBehaviour
{
	public float intensity = 1f;
}

public class NoiseEffect : MonoBehaviour
{
	public float grainIntensityMin = 0.1f, grainIntensityMax = 0.2f;
	public float scratchIntensityMin = 0.05f, scratchIntensityMax = 0.25f;
}

public class NetworkInterpolatedTransform : MonoBehaviour
{
	public double interpolationBackTime = 0.1;
}
