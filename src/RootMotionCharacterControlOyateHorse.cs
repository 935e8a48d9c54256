using UnityEngine;

public class RootMotionCharacterControlOyateHorse : MonoBehaviour {
	public RootMotionComputer computer;
	public CharacterController character;

	public float turningSpeed = 90;

	public bool respondsToInput;

	void Start () {
		if (computer == null) computer = this.GetComponent(typeof(RootMotionComputer))as RootMotionComputer;
		if (character == null) character = this.GetComponent(typeof(CharacterController))as CharacterController;
		
		computer.applyMotion = false;
		computer.isManagedExternally = true;
		
		// You may toggle between two different computation modes
		// I recommend XZTranslation for humanoid characters and XZTranslationYRotation for other cases like animals
		computer.computationMode = RootMotionComputationMode.XZTranslation;	
		
		// The computer needs to look at the animations to do its job
		computer.Initialize();
		
		// For the sake of demonstration of animations assign different layers to animations.
		// If we cross fade a new animation with the same layer as a previously played one it 
		// will be faded out - in other cases previous animations will get blended with new ones
		// depending on their alpha values.
		GetComponent<Animation>()["idle"].layer = 0;
		GetComponent<Animation>()["idle"].wrapMode = WrapMode.Loop;
		
		GetComponent<Animation>()["walk"].layer = 1;
		GetComponent<Animation>()["walk"].wrapMode = WrapMode.Loop;
		
		GetComponent<Animation>()["gallop"].layer = 1;
		GetComponent<Animation>()["gallop"].wrapMode = WrapMode.Loop;
		GetComponent<Animation>()["gallop"].speed = 2.5f;
		
		GetComponent<Animation>()["grazing"].layer = 3;
		GetComponent<Animation>()["grazing"].wrapMode = WrapMode.Once;
		
		GetComponent<Animation>()["kick"].layer = 3;
		GetComponent<Animation>()["kick"].wrapMode = WrapMode.Once;
		
		GetComponent<Animation>()["rearing"].layer = 3;
		GetComponent<Animation>()["rearing"].wrapMode = WrapMode.Once;

		GetComponent<Animation>()["jump"].layer = 3;
		GetComponent<Animation>()["jump"].wrapMode = WrapMode.Once;

		GetComponent<Animation>()["bucking"].layer = 3;
		GetComponent<Animation>()["bucking"].wrapMode = WrapMode.Once;

		GetComponent<Animation>().Play("idle");
	}
	
	void Update () {
		if (!respondsToInput) {
			return;
		}
		// Get input
		float v = 0;
		float s = 0;
		if(GameHUD.TheGameHUD().showFullScreenMessage) {
			character.enabled = false;
			computer.enabled = false;
			GetComponent<Animation>().Stop();
			return;
		}
		else {
			character.enabled = true;			
			computer.enabled = true;
		}
		
		// Handle turning
		
		if(Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
			transform.Rotate(Vector3.down, turningSpeed * Time.deltaTime);
		if(Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
			transform.Rotate(Vector3.up, turningSpeed * Time.deltaTime);
		
		if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow)) {
			if (GetComponent<Animation>()["walk"].weight == 0 || GetComponent<Animation>()["gallop"].weight == 0) {
				GetComponent<Animation>()["walk"].normalizedTime = 0;
				GetComponent<Animation>()["gallop"].normalizedTime = 0;
			}
		}
		
		// Handle Idle/Walk animation cross fading by dealing with weights
		if(Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
			v = 1;
		if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			s = 1;
		
		GetComponent<Animation>().Blend("gallop", v*s, 0.5f);
		GetComponent<Animation>().Blend("walk", v*(1-s), 0.5f);
		
		// Synchronize the animations of layer 1 (walk and gallop)
		GetComponent<Animation>().SyncLayer(1);

		// Idle animations
		if(Input.GetKeyDown(KeyCode.Alpha1))
			GetComponent<Animation>().CrossFade("grazing", 0.2f);	
		if(Input.GetKeyDown(KeyCode.Alpha2))
			GetComponent<Animation>().CrossFade("kick", 0.2f);	
		if(Input.GetKeyDown(KeyCode.Alpha3))
			GetComponent<Animation>().CrossFade("rearing", 0.2f);			
		if(Input.GetKeyDown(KeyCode.Alpha4))
			GetComponent<Animation>().CrossFade("jump", 0.2f);
		if(Input.GetKeyDown(KeyCode.Alpha5))
			GetComponent<Animation>().CrossFade("bucking", 0.2f);
	}
	
	void LateUpdate () {
		// Be sure to do this in LateUpdate
		
		// Again note that the XZTranslation computation mode allows the character to slide without being controllable
		
		// If on the other hand you use XZTranslationYRotation mode you should also add code to rotate this actor
		// You can use euler angles (y axis), quaternions or directional vectors to do that
		// Euler angles can be calculated using computer.Extract().eulerAngles.y
		// Quaternions can be calculated using computer.Extract()
		// Directional vectors can be calculate using computer.Extract() * Vector3.forward
		computer.ComputeRootMotion();
		character.SimpleMove(transform.TransformDirection(computer.deltaPosition)/Time.deltaTime);
	}
}
