/*
 * Turns player input into thrust and torque for the local ship. Update reads the axes each frame,
 * shapes them through the engine's distribution curves and drains the ShipStatusController
 * capacitor while boosting. FixedUpdate then applies the stored values to the rigidbody. Init must
 * run before ShipStatusController.Init, because that method assigns both curves through the static
 * instance. Network serialization sends position, rotation and engine pitch, and remote copies
 * ease their engine sound toward the received pitch.
 */
using UnityEngine;

public class ShipMovementController : MonoBehaviour {
	/// <summary>
	/// Set by Init; ShipStatusController.Init writes the thrust and impulse curves through this
	/// reference.
	/// </summary>
	public static ShipMovementController instance;
	
	float thrust;
	float horizontalThrust;
	float verticleThrust;
	float roll;
	float pitch;
	float yaw;
	public DistributionCurve impulseDistributionCurve;
	public DistributionCurve thrustDistributionCurve;
	public float throttle;
	public float hoizontalAxis;
	public float verticalAxis;
	public float rollAxis;
	
	bool slideHActive;
	bool slideVActive;
	bool reverseActive;
	bool forwardActive;
	bool thrustActive;
	
	WelteVia.ItemEngineModel engine;
	float wantedEnginePitch = 0.5f;
	
	public Vector3 positionTo = Vector3.zero;
	/// <summary>
	/// Overwritten by Init and by each received network update.
	/// </summary>
	public Quaternion rotationTo = new Quaternion(0f,0f,0f,0f);
	private bool lightOn = true;
	public void Init(){
		instance = this;
		positionTo = transform.position;
		rotationTo = transform.rotation;
	}
	/// <summary>
	/// True only for the owning client while hit points are positive, no menu is open and chat is
	/// inactive.
	/// </summary>
	bool IsControllable(){
		if(uLink.NetworkView.Get(this).isMine && ShipStatusController.instance.hitPoints > 0f && MenuStateController.instance.currentMenuState == MenuStateController.MenuState.None && !NetworkChatManager.instance.chatActive){
			return true;
		}
		return false;
	}
	// Update is called once per frame
	void Update () {
		if(IsControllable()){
			
			// Cached on the first controllable frame from the status controller, which loads it in
			// its own Init.
			if(engine == null){
				engine = ShipStatusController.instance.engine;
			}
			
			hoizontalAxis = cInput.GetAxis(InputManager.StrafeAxis);
			if(hoizontalAxis == 0f){
				slideHActive = false;
			}
			else{
				slideHActive = true;
			}
			verticalAxis = cInput.GetAxis(InputManager.VerticalAxis);
			if(verticalAxis == 0f){
				slideVActive = false;
			}
			else{
				slideVActive = true;
			}
			
			
			roll = cInput.GetAxis(InputManager.RollAxis) * ShipStatusController.instance.hull.rollSpeed;;
			pitch = cInput.GetAxis(InputManager.PitchAxis) * ShipStatusController.instance.hull.pitchSpeed;
			yaw = cInput.GetAxis(InputManager.YawAxis) * ShipStatusController.instance.hull.yawSpeed;
			
			// Boost needs the capacitor to hold more than this frame's boost cost.
			if(cInput.GetKey(InputManager.Boost) && ShipStatusController.instance.capacitorCapacity > engine.boostPowerConsumption*Time.deltaTime){
				thrustActive = true;
			}
			else{
				thrustActive = false;
			}
			
			// Throttle eases toward the axis instead of jumping; at 60 fps each frame closes about
			// 2/60, or 3.3%, of the gap.
			throttle = Mathf.Lerp(throttle, cInput.GetAxis(InputManager.ThrottleAxis), 2f*Time.deltaTime);
			if(throttle > 0f){
				forwardActive = true;
			}
			else{
				forwardActive = false;
			}
			if(throttle < 0f){
				reverseActive = true;
			}
			else{
				reverseActive = false;
			}
			
			//Calculate thrust values from inputs
			thrust = thrustDistributionCurve.GetPoint(throttle);
			// The impulse curve covers 0..1, so the magnitude is looked up and the sign restored
			// afterwards. Example: axis -0.5 gives -1 times curve(0.5).
			horizontalThrust = Mathf.Sign(hoizontalAxis) * impulseDistributionCurve.GetPoint(Mathf.Abs(hoizontalAxis));
			verticleThrust = Mathf.Sign(verticalAxis) * impulseDistributionCurve.GetPoint(Mathf.Abs(verticalAxis));
			
			//Apply boost and capacitor values, if available
			if(thrustActive){
				// Boost scales all three linear thrusts but leaves the torques unchanged.
				thrust *= engine.boost;
				horizontalThrust *= engine.boost;
				verticleThrust *= engine.boost;
				if(ShipStatusController.instance.capacitorCapacity > engine.boostPowerConsumption*Time.deltaTime){
					ShipStatusController.instance.capacitorCapacity -= engine.boostPowerConsumption*Time.deltaTime;
					if(ShipStatusController.instance.capacitorCapacity < 0f){
						ShipStatusController.instance.capacitorCapacity = 0f;
					}
				}
			}
			
			//Update engine pitch and sound
			EnginePitch();
		}
		else{
			// Forces are cleared, but wantedEnginePitch keeps its value, so remote ships keep the
			// pitch received over the network.
			roll = 0f;
			pitch = 0f;
			yaw = 0f;
			thrust = 0f;
			horizontalThrust = 0f;
			verticleThrust = 0f;
		}
		if(audio){
			audio.volume = MenuStateController.masterVolume * MenuStateController.effectVolume;
			// Runs for local and remote ships alike, easing the audio pitch toward the target at
			// 1×deltaTime per frame.
			audio.pitch = Mathf.Lerp(audio.pitch, wantedEnginePitch, 1f*Time.deltaTime);
		}
	}
	void FixedUpdate(){
		if(IsControllable()){
			// Inside FixedUpdate, Time.deltaTime is the fixed physics step, so each push scales
			// with that step.
			rigidbody.AddForce(transform.forward * Time.deltaTime * thrust);
			rigidbody.AddForce(transform.right * Time.deltaTime * horizontalThrust);
			rigidbody.AddForce(transform.up * Time.deltaTime * verticleThrust);
			rigidbody.AddTorque(transform.forward * Time.deltaTime * -roll);
			// The invertPitch menu setting flips the sign of the pitch torque.
			if(MenuStateController.invertPitch){
				rigidbody.AddTorque(transform.right * Time.deltaTime * pitch);
			}
			else{
				rigidbody.AddTorque(transform.right * Time.deltaTime * -pitch);
			}
			rigidbody.AddTorque(transform.up * Time.deltaTime * yaw);
		}
	}
	/// <summary>
	/// Chooses the sound target by priority: boost 1.5, then forward 1, then strafe or reverse 0.8,
	/// otherwise idle 0.5.
	/// </summary>
	void EnginePitch(){
		if(thrustActive){
			wantedEnginePitch = 1.5f;
		}
		else if(forwardActive){
			wantedEnginePitch = 1f;
		}
		else if(slideHActive || slideVActive || reverseActive){
			wantedEnginePitch = 0.8f;
		}
		else{
			wantedEnginePitch = 0.5f;
		}
	}
	
	/// <summary>
	/// Reading must follow the writing order (position, rotation, pitch) or the fields would decode
	/// into the wrong values.
	/// </summary>
	void uLink_OnSerializeNetworkView(uLink.BitStream stream, uLink.NetworkMessageInfo info){
		Vector3 newPos = Vector3.zero;
		Quaternion newRot = new Quaternion(0f, 0f, 0f, 0f);
		float newPitch = 0f;
		if(stream.isWriting){
			newPos = rigidbody.position;
			stream.Serialize(ref newPos);
			newRot = rigidbody.rotation;
			stream.Serialize(ref newRot);
			newPitch = wantedEnginePitch;
			stream.Serialize(ref newPitch);
		}
		else{
			stream.Serialize(ref newPos);
			positionTo = newPos;
			stream.Serialize(ref newRot);
			rotationTo = newRot;
			stream.Serialize(ref newPitch);
			wantedEnginePitch = newPitch;
		}
	}
	/// <summary>
	/// Passing true deactivates the child named "Light" and passing false activates it.
	/// </summary>
	[RPC]
	private void LightSwitch(bool isOn){
		
		if(isOn){
			
			gameObject.transform.FindChild("Light").gameObject.SetActive(false);
			
		}
		else{
			gameObject.transform.FindChild("Light").gameObject.SetActive(true);
		}
	}
}
