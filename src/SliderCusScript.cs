/*
 * While neither the left nor the middle mouse button is held, sends a synthetic left press and
 * release at the current cursor position through the Win32 `mouse_event` call.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.UI;

public class SliderCusScript : MonoBehaviour {

	[System.FlagsAttribute]
	private enum MouseEventFlag : uint
	{
		Move = 0x0001,
		LeftDown = 0x0002,
		LeftUp = 0x0004,
		RightDown = 0x0008,
		RightUp = 0x0010,
		MiddleDown = 0x0020,
		MiddleUp = 0x0040,
		XDown = 0x0080,
		XUp = 0x0100,
		Wheel = 0x0800,
		VirtualDesk = 0x4000,
		Absolute = 0x8000
	}
	
	[DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
	static extern void mouse_event(MouseEventFlag flags, int dx, int dy, uint data, System.UIntPtr extraInfo);

	public void CheckSliderSimClick()
	{
		if (!Input.GetMouseButton(0)&&!Input.GetMouseButton(2))
		{
            // Skips the click when `UICamera`'s last hit is an object that has no `Button`.
            if(UICamera.lastHit.transform!=null&& UICamera.lastHit.transform.GetComponent<Button>()==null) { return; }
            mouse_event(MouseEventFlag.LeftDown, 0, 0, 0, System.UIntPtr.Zero);
			mouse_event(MouseEventFlag.LeftUp, 0, 0, 0, System.UIntPtr.Zero);
			
		}

	}
}
