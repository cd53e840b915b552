// Stand-in for the two NGUI widgets that GUIActions uses: NGUI itself is not here, and the
// tween jumps to its end at once.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public bool value;
}

public class TweenPosition : MonoBehaviour
{
	public Vector3 from;
	public Vector3 to;
	private bool forward;

	public void Toggle ()
	{
		forward = !forward;
		transform.position = forward ? to : from;
	}
}
