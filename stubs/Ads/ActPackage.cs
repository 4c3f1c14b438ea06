// Stand-in for the studio's promotion panel service (ActPackage): no network; Display shows the panel's object, Close hides it.
using UnityEngine;

public class ActPackage : MonoBehaviour
{
	public bool canDisplay = true;	// whether the panel may show (the real service decides from its own data)

	public bool EnableDisplay() { return canDisplay; }

	public void Display() { gameObject.SetActive(true); Debug.Log("ActPackage: Display"); }

	public void Close() { gameObject.SetActive(false); Debug.Log("ActPackage: Close"); }
}
