/*
 * Registers the default cInput bindings for ship movement, weapons, reload and menu when the
 * component starts. Each action gets a keyboard or mouse primary input and a joystick secondary
 * input.
 */
using UnityEngine;


public class CinputDefaults : MonoBehaviour {


	// Use this for initialization
	void Start () {
		cInput.SetKey("Yaw Left", Keys.MouseLeft, "Joy2 Axis 1-");
		cInput.SetKey("Yaw Right", Keys.MouseRight, "Joy2 Axis 1+");
		cInput.SetKey("Pitch Down", Keys.MouseDown, "Joy2 Axis 2-");
		cInput.SetKey("Pitch Up", Keys.MouseUp, "Joy2 Axis 2+");
		// Each axis combines the named negative and positive keys, so those keys must be
		// registered before it.
		cInput.SetAxis("Yaw", "Yaw Left", "Yaw Right", 3);
		cInput.SetAxis("Pitch", "Pitch Down", "Pitch Up", 3);
		
		// Joystick 1 axes drive strafing and forward or reverse, while joystick 2 axes drive yaw
		// and pitch.
		cInput.SetKey("Strafe Left", Keys.A, "Joy1 Axis 1-");
		cInput.SetKey("Strafe Right", Keys.D, "Joy1 Axis 1+");
		cInput.SetKey("Forward", Keys.W, "Joy1 Axis 2-");
		cInput.SetKey("Reverse", Keys.S, "Joy1 Axis 2+");
		cInput.SetKey("Speed Boost", Keys.LeftShift, "Joystick1Button0");
		
		cInput.SetKey("Roll Anticlockwise", Keys.Q, "Joystick1Button1");
		cInput.SetKey("Roll Clockwise", Keys.E, "Joystick1Button2");
		cInput.SetKey("Ascend", Keys.F, "Joystick1Button3");
		cInput.SetKey("Descend", Keys.V, "Joystick1Button4");
		
		cInput.SetKey("Fire Left Weapon", Keys.Mouse0, "Joystick1Button5");
		cInput.SetKey("Fire Right Weapon", Keys.Mouse1, "Joystick1Button6");
		cInput.SetKey("Activate Special Ability", Keys.Space, "Joystick1Button7");
		cInput.SetKey("Reload", Keys.R, "Joystick1Button8");
		// From Speed Boost on, each secondary input is a joystick button of its own rather than an axis.
		cInput.SetKey("Menu", Keys.Escape, "Joystick1Button10");
	}
}
