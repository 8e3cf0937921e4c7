/*
 * Exposes a shared flag set by the element's enter callback and cleared by its exit callback.
 */
using UnityEngine;

public class KeyElController : MonoBehaviour 
{
	
	public static KeyElController Instance;

	public bool enter = false;
	void Start () 
	{
		Instance = this;
	}
	void Update () 
	{
		
	}
	public void ElmenentEnter()
	{
		enter = true;
	}
	public void ElmenentExit()
	{
		enter = false;
	}

}
