/*
 * Lets the player drag this object with the pointer, keeping the offset from where it was grabbed
 * and optionally clamping x, y or both between mixPos and maxPos.
 */
using UnityEngine;

public class DrugAction : MonoBehaviour {
	Vector3 screenPoint;
	Vector3 offset;

	[SerializeField] DragClamp dragClamp;

	enum DragClamp{
		なし,x軸 ,y軸, x_y軸,
	}
	[SerializeField] Vector3 mixPos;
	[SerializeField] Vector3 maxPos;

	void OnMouseDown() { 
		screenPoint = Camera.main.WorldToScreenPoint(transform.localPosition);
		float posX = Input.mousePosition.x;
		float posY = Input.mousePosition.y;
		// Storing the gap between the object and the pointer's world point keeps the object from
		// jumping so that its origin sits under the pointer. screenPoint.z keeps the drag at the
		// object's depth.
		offset = transform.localPosition - Camera.main.ScreenToWorldPoint(new Vector3(posX, posY, screenPoint.z));
	}

	void OnMouseDrag() { 
		float posX = Input.mousePosition.x;
		float posY = Input.mousePosition.y;
		Vector3 _pos = Vector3.zero;
		Debug.Log(posX.ToString() + " - " + posY.ToString() );
		var curScreenPoint = new Vector3(posX, posY, screenPoint.z);
		var curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset;
		if(dragClamp == DragClamp.なし){
			_pos = new Vector3(curPosition.x, curPosition.y, curPosition.z);
		}

		if(dragClamp == DragClamp.x軸){
			// With mixPos.x at -1 and maxPos.x at 2, a pointer position of 3.5 gives an x of 2.
			float _x = Mathf.Clamp(curPosition.x, mixPos.x, maxPos.x);
			_pos = new Vector3(_x, curPosition.y, curPosition.z);
		}else if(dragClamp == DragClamp.y軸){
			float _y = Mathf.Clamp(curPosition.y, mixPos.y, maxPos.y);
			_pos = new Vector3(curPosition.x, _y, curPosition.z);
		}else if (dragClamp == DragClamp.x_y軸){
			float _x = Mathf.Clamp(curPosition.x, mixPos.x, maxPos.x);
			float _y = Mathf.Clamp(curPosition.y, mixPos.y, maxPos.y);
			_pos = new Vector3(_x, _y, curPosition.z);
		}

		transform.localPosition = _pos;
	}
}
