/*
 * xUnit tests that show the map view in a form and check what the native terrain receives. The
 * View subclass exposes the terrain pointer, public callers for Control's protected On* methods, a
 * WndProc call and a scroll helper. One test drives every input and then disposal. The other
 * checks the dialog code and which drags get Copy.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MisTerrViewCtrl;
using Xunit;

public unsafe class MisTerrViewCtrlTests
{
    class View : MisTerrViewCtrlControl
    {
        public IMissionTerrain* Terrain { get { return m_pMisTerr; } }

        /// <summary>
        /// new hides Control's protected method behind a public one. The base call raises MouseDown
        /// as a real click would.
        /// </summary>
        public new void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); }
        public new void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); }
        public new void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); }
        public new void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); }
        public new void OnKeyDown(KeyEventArgs e) { base.OnKeyDown(e); }
        public new void OnDragEnter(DragEventArgs e) { base.OnDragEnter(e); }
        public new void OnDragDrop(DragEventArgs e) { base.OnDragDrop(e); }
        public new void OnPaint(PaintEventArgs e) { base.OnPaint(e); }

        public int DialogCode()
        {
            Message m = Message.Create(IntPtr.Zero, 0x0087, IntPtr.Zero, IntPtr.Zero);
            WndProc(ref m);
            return (int) m.Result;
        }

        // As the scroll bar does: the Scroll event, then the new value.
        public void ScrollTo(int bar, int value)
        {
            // OnScroll is protected, so reflection raises Scroll first and only then sets Value.
            // This is the order that makes the handlers rely on e.NewValue.
            typeof(ScrollBar).GetMethod("OnScroll", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(Controls[bar], new object[] { new ScrollEventArgs(ScrollEventType.ThumbPosition, value) });
            ((ScrollBar) Controls[bar]).Value = value;
        }
    }

    static DragEventArgs Drag(IDataObject data, Point screen)
    {
        return new DragEventArgs(data, 0, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.None);
    }

    [Fact]
    public void MapViewPassesItsEventsToTheMissionTerrain()
    {
        // FileName is set before Show because the terrain is created when the control loads.
        var view = new View { Dock = DockStyle.Fill, FileName = "convoy.mis" };
        var form = new Form { ClientSize = new Size(300, 200) };
        form.Controls.Add(view);
        form.Show();
        IMissionTerrain* t = view.Terrain;
        Assert.True(t != null);
        Assert.Equal("convoy.mis", new string(t->fileName));
        Assert.True(view.Controls[0].Visible && view.Controls[1].Visible);

        view.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 10, 20, 0));
        // Each mouse call leaves the event code (1 down, 0 move, 2 up) and the client position in
        // the terrain.
        Assert.Equal(new[] { 1, 10, 20, (int) MouseButtons.Left }, new[] { t->mouseEvent, t->mouseX, t->mouseY, t->buttons });
        view.OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, 15, 25, 0));
        Assert.Equal(new[] { 0, 15, 25 }, new[] { t->mouseEvent, t->mouseX, t->mouseY });
        view.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 16, 26, 0));
        Assert.Equal(new[] { 2, 16, 26 }, new[] { t->mouseEvent, t->mouseX, t->mouseY });
        view.OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
        Assert.Equal(-120, t->wheel);
        view.OnKeyDown(new KeyEventArgs(Keys.Left));
        Assert.Equal((int) Keys.Left, t->key);
        // Controls[0] is the horizontal bar and Controls[1] the vertical one, as the offsets
        // asserted below show.
        view.ScrollTo(0, 30);
        view.ScrollTo(1, 40);
        Assert.Equal(new[] { 30, 40 }, new[] { t->offsetX, t->offsetY });
        // The view fills the form, so the new client size of 320 by 240 reaches the terrain
        // through the resize handler.
        form.ClientSize = new Size(320, 240);
        Assert.Equal(new[] { 320, 240 }, new[] { t->width, t->height });
        // The client point (50, 60) goes to screen coordinates and back through PointToClient.
        view.OnDragDrop(Drag(new DataObject(DataFormats.Text, "Destroyer Able"), view.PointToScreen(new Point(50, 60))));
        Assert.Equal("Destroyer Able", new string(t->dropText));
        Assert.Equal(new[] { 50, 60 }, new[] { t->dropX, t->dropY });

        using (var bitmap = new Bitmap(20, 20))
        {
            using (Graphics g = Graphics.FromImage(bitmap))
                view.OnPaint(new PaintEventArgs(g, new Rectangle(0, 0, 20, 20)));
            Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(1, 1).ToArgb());
        }

        form.Dispose();
        // Disposing the form disposes the view, which must release the terrain and clear the
        // pointer.
        Assert.True(view.Terrain == null);
    }

    [Fact]
    public void DialogCodeNeedsAMissionTerrainAndOnlyTextDragsCopy()
    {
        var view = new View();
        // With no terrain yet the code is 0; once the control is shown, the test expects 5.
        Assert.Equal(0, view.DialogCode());
        var form = new Form();
        form.Controls.Add(view);
        form.Show();
        Assert.Equal(5, view.DialogCode());

        DragEventArgs text = Drag(new DataObject(DataFormats.Text, "Submarine Baker"), Point.Empty);
        DragEventArgs files = Drag(new DataObject(DataFormats.FileDrop, new[] { "convoy.mis" }), Point.Empty);
        view.OnDragEnter(text);
        view.OnDragEnter(files);
        Assert.Equal(DragDropEffects.Copy, text.Effect);
        // A file list is not text, so its effect is None.
        Assert.Equal(DragDropEffects.None, files.Effect);
        form.Dispose();
    }
}
