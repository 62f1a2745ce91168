/*
 * Names every game action and axis as a static string and, in Awake, registers each one with
 * cInput. Actions get a default key, and each axis is built from a negative and a positive action
 * with a sensitivity read from player preferences. Other code uses these strings to query or
 * change the bindings, as the controls menu does for the sensitivity axes.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	public static string YawLeft = "Yaw Left";
	public static string YawRight = "Yaw Right";
	public static string PitchDown = "Pitch Down";
	public static string PitchUp = "Pitch Up";
	
	public static string YawAxis = "Yaw Axis";
	public static string PitchAxis = "Pitch Axis";
	
	public static string Boost = "Speed Boost";
	
	public static string StrafeLeft = "Strafe Left";
	public static string StrafeRight = "Strafe Right";
	public static string StrafeAxis = "Strafe Axis";
	
	public static string Forward = "Forward";
	public static string Reverse = "Reverse";
	public static string ThrottleAxis = "Throttle Axis";

	public static string RollLeft = "Roll Anti-Clockwise";
	public static string RollRight = "Roll Clockwise";
	public static string RollAxis = "Roll Axis";
	
	public static string Ascend = "Ascend";
	public static string Descend = "Descend";
	public static string VerticalAxis = "Vertical Axis";
	
	public static string FireLeft = "Fire Left Weapon";
	public static string FireRight = "Fire Right Weapon";
	public static string Special = "Activate Special Ability";
	public static string Reload = "Reload Weapons";
	
	
	public static string Menu = "Menu";

	void Awake()
	{
		// Defaults of 3 match the controls menu, so a fresh install shows the same values the axes
		// use.
		float strafeSens = PlayerPrefs.GetFloat("StrafeSensitivity", 3.0f);
		float throttleSens = PlayerPrefs.GetFloat("ThrottleSensitivity", 3.0f);
		float yawSens = PlayerPrefs.GetFloat("YawSensitivity", 3.0f);
		float rollSens = PlayerPrefs.GetFloat("RollSensitivity", 3.0f);
		float pitchSens = PlayerPrefs.GetFloat("PitchSensitivity", 3.0f);

		// The same key is passed as both the primary and the secondary binding.
		cInput.SetKey(YawLeft, Keys.MouseLeft, Keys.MouseLeft);
		cInput.SetKey(YawRight, Keys.MouseRight, Keys.MouseRight);
		
		cInput.SetKey(PitchDown, Keys.MouseDown, Keys.MouseDown);
		cInput.SetKey(PitchUp, Keys.MouseUp, Keys.MouseUp);
		
		// The first action is the negative side of the axis and the second the positive, so
		// PitchUp drives the pitch axis positive.
		cInput.SetAxis(YawAxis, YawLeft, YawRight, yawSens);
		cInput.SetAxis(PitchAxis, PitchDown, PitchUp, pitchSens);
		
		cInput.SetKey(Boost, Keys.LeftShift, Keys.LeftShift);

		cInput.SetKey(StrafeLeft, Keys.A, Keys.A);
		cInput.SetKey(StrafeRight, Keys.D, Keys.D);
		cInput.SetAxis(StrafeAxis, StrafeLeft, StrafeRight, strafeSens);
		
		cInput.SetKey(Forward, Keys.W, Keys.W);
		cInput.SetKey(Reverse, Keys.S, Keys.S);
		// Reverse is the negative end and Forward the positive end of the throttle axis.
		cInput.SetAxis(ThrottleAxis, Reverse, Forward, throttleSens);

		cInput.SetKey(RollLeft, Keys.Q, Keys.Q);
		cInput.SetKey(RollRight, Keys.E, Keys.E);
		cInput.SetAxis(RollAxis, RollLeft, RollRight, rollSens);
		
		cInput.SetKey(Ascend, Keys.F, Keys.F);
		cInput.SetKey(Descend, Keys.V, Keys.V);
		// The vertical axis has no sensitivity slider of its own and reuses the strafe value.
		cInput.SetAxis(VerticalAxis, Descend, Ascend, strafeSens);
		
		cInput.SetKey(FireLeft, Keys.Mouse0, Keys.Mouse0);
		cInput.SetKey(FireRight, Keys.Mouse1, Keys.Mouse1);
		cInput.SetKey(Special, Keys.Space, Keys.Space);
		cInput.SetKey(Reload, Keys.R, Keys.R);
		
		cInput.SetKey(Menu, Keys.Escape, Keys.Escape);
	}
}
