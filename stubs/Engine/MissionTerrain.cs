// Stand-in for the engine's mission terrain view, its renderer and editor, which these machines lack. Created
// for a map view control with the GCHandles of the control and its two scroll bars, it shows the scroll bars,
// keeps what the control passes on, asks the control to repaint after each change and draws that state as text.
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

public unsafe struct IMissionTerrain
{
	public IntPtr ctrl;
	public sbyte* fileName, dropText;
	public int width, height, offsetX, offsetY, mouseX, mouseY, buttons, mouseEvent, wheel, key, dropX, dropY;
	public byte keyDown;

	static Control Ctl(IntPtr handle)
	{
		return (Control) GCHandle.FromIntPtr(handle).Target;
	}

	public static IMissionTerrain* Create(IntPtr ctrl, IntPtr hsb, IntPtr vsb, string fileName)
	{
		IMissionTerrain* t = EngineHost.New<IMissionTerrain>();
		t->ctrl = ctrl;
		t->fileName = EngineHost.Ansi(fileName);
		Ctl(hsb).Visible = Ctl(vsb).Visible = true;
		SetViewSize(t, Ctl(ctrl).ClientSize.Width, Ctl(ctrl).ClientSize.Height);
		return t;
	}

	public static void Release(IMissionTerrain* t)
	{
		Marshal.FreeHGlobal((IntPtr) t->fileName);
		Marshal.FreeHGlobal((IntPtr) t->dropText);
		Marshal.FreeHGlobal((IntPtr) t);
	}

	static void Changed(IMissionTerrain* t)
	{
		Ctl(t->ctrl).Invalidate();
	}

	public static void SetViewSize(IMissionTerrain* t, int width, int height)
	{
		t->width = width;
		t->height = height;
		Changed(t);
	}

	public static void SetViewOffset(IMissionTerrain* t, int x, int y)
	{
		t->offsetX = x;
		t->offsetY = y;
		Changed(t);
	}

	/// <summary>mouseEvent: 0 move, 1 down, 2 up.</summary>
	public static void Mouse(IMissionTerrain* t, int mouseEvent, int x, int y, MouseButtons buttons)
	{
		t->mouseEvent = mouseEvent;
		t->mouseX = x;
		t->mouseY = y;
		t->buttons = (int) buttons;
		Changed(t);
	}

	public static void Wheel(IMissionTerrain* t, int delta)
	{
		t->wheel = delta;
		Changed(t);
	}

	public static void Key(IMissionTerrain* t, Keys key, bool down)
	{
		t->key = (int) key;
		t->keyDown = (byte) (down ? 1 : 0);
		Changed(t);
	}

	public static void Drop(IMissionTerrain* t, string text, int x, int y)
	{
		EngineHost.Set(ref t->dropText, text);
		t->dropX = x;
		t->dropY = y;
		Changed(t);
	}

	public static void Paint(IMissionTerrain* t, Graphics g)
	{
		g.Clear(Color.White);
		string text = string.Format("{0}\nview {1}x{2} offset {3},{4}\nmouse {5} {6},{7} {8}\nwheel {9}\nkey {10} {11}\ndrop {12} at {13},{14}",
			EngineHost.Text(t->fileName), t->width, t->height, t->offsetX, t->offsetY, new[] { "move", "down", "up" }[t->mouseEvent],
			t->mouseX, t->mouseY, (MouseButtons) t->buttons, t->wheel, (Keys) t->key, t->keyDown != 0 ? "down" : "up",
			EngineHost.Text(t->dropText), t->dropX, t->dropY);
		g.DrawString(text, SystemFonts.DefaultFont, Brushes.Black, 4, 4);
	}
}
