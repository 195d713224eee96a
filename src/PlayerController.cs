using UnityEngine;
using UnityTools;

public class PlayerController : MonoBehaviour
{
	void Start ()
	{
		animator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);

		// Sword attack on click
		// Don't add an attack if the attack animation is playing or a transition is happening (transitions are skipped too fast)
		if (Input.GetMouseButton(1) && !stateInfo.IsName("Base.Attack") && !animator.IsInTransition(0))
		{
			// Layer 1 stays muted while attacking and returns to full weight afterwards.
			animator.SetLayerWeight(1, 0.0f);
			// Set the animation xform to 0 so that there's no slide during the attack
			animator.SetFloat("Forward", 0.0f);
			// The integer overload picks 0 to 3; 4 is excluded.
			animator.SetFloat("Random", Random.Range(0, 4));
			animator.SetTrigger("Attack");
		}
		else if (stateInfo.IsName("Base.Attack"))
		{
			animator.SetFloat("Forward", 0.0f);
		}
		else
		{
			animator.SetLayerWeight(1, 1.0f);
		}
	}

	// Called by animation event
	void SendDamage (int damage)
	{
		// Play sound
		if (swordSwing != null)
		{
			AudioSource audio = GetComponent<AudioSource>();
			if (audio == null)
			{
				// Add an audio source to the player
				audio = gameObject.AddComponent<AudioSource>();
				// Applies only to a source created here.
				audio.minDistance = 12.0f;
			}

			audio.clip = swordSwing;
			audio.Play();
		}

		// Damage
		RaycastHit hitInfo;
		// The ray starts one unit above the object's origin and only hits within 2 units on
		// sendDamageMask layers.
		if (Physics.Raycast(transform.position + Vector3.up, transform.forward, out hitInfo, 2.0f, sendDamageMask))
		{
			// Apply damage to what we hit
			hitInfo.transform.SendMessage("ApplyAttributeDamage", new object[] {"Health", damage}, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	private Animator animator;
	public LayerMask sendDamageMask;
	public AudioClip swordSwing;
}
