/*
 * Forwards a click to its Tenkey by assigning the object's name to BtnName, whose setter performs
 * the count change.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class TenkeyBtn : MonoBehaviour 
{
	[SerializeField] private Tenkey pearent;
	private void OnMouseDown ()
	{
		SendBtnName(transform.name);
	}
	
	private void SendBtnName(string _name)
	{
		pearent.BtnName = _name;
	}
}
