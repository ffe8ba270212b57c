/*
 * Passes the map view's Windows Forms events to a native mission terrain. Loading the control
 * creates the terrain, and the scroll, size, mouse, key, paint and drop handlers pass their values
 * on through IMissionTerrain calls. dispose_this_object releases the terrain and frees the three
 * GCHandles that Create was given.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace MisTerrViewCtrl
{
    public partial class MisTerrViewCtrlControl
    {
        // Each input is passed on to the mission terrain once one is attached.

        private unsafe void OnControlLoad(object sender, EventArgs e)
        {
            // Each IntPtr is a GCHandle's IntPtr form, since dispose_this_object frees them
            // through GCHandle.FromIntPtr. FileName is read here, so it must be set before the
            // control loads.
            m_pMisTerr = IMissionTerrain.Create(ipThisCtrl, ipHSBCtrl, ipVSBCtrl, FileName);
        }

        private unsafe void OnPaint(object sender, PaintEventArgs e)
        {
            if (m_pMisTerr != null)
                IMissionTerrain.Paint(m_pMisTerr, e.Graphics);
        }

        private unsafe void OnResize(object sender, EventArgs e)
        {
            if (m_pMisTerr != null)
                IMissionTerrain.SetViewSize(m_pMisTerr, ClientSize.Width, ClientSize.Height);
        }

        private void OnSize(object sender, EventArgs e)
        {
            // This only marks the whole client area for repainting. The new size reaches the
            // terrain through OnResize.
            Invalidate();
        }

        private unsafe void OnHScroll(object sender, ScrollEventArgs e)
        {
            // During the Scroll event the moving bar's Value can still be the old one, so its
            // position comes from e.NewValue. Dragging the horizontal bar to 30 while the vertical
            // one sits at 40 gives SetViewOffset(30, 40).
            if (m_pMisTerr != null)
                IMissionTerrain.SetViewOffset(m_pMisTerr, e.NewValue, vScrollBar1.Value);
        }

        private unsafe void OnVScroll(object sender, ScrollEventArgs e)
        {
            if (m_pMisTerr != null)
                IMissionTerrain.SetViewOffset(m_pMisTerr, hScrollBar1.Value, e.NewValue);
        }

        private unsafe void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (m_pMisTerr != null)
                IMissionTerrain.Mouse(m_pMisTerr, 0, e.X, e.Y, e.Button);
        }

        private unsafe void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (m_pMisTerr != null)
                IMissionTerrain.Mouse(m_pMisTerr, 1, e.X, e.Y, e.Button);
        }

        private unsafe void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (m_pMisTerr != null)
                IMissionTerrain.Mouse(m_pMisTerr, 2, e.X, e.Y, e.Button);
        }

        private unsafe void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (m_pMisTerr != null)
                IMissionTerrain.Wheel(m_pMisTerr, e.Delta);
        }

        private unsafe void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (m_pMisTerr != null)
                IMissionTerrain.Key(m_pMisTerr, e.KeyCode, true);
        }

        private unsafe void OnKeyUp(object sender, KeyEventArgs e)
        {
            if (m_pMisTerr != null)
                IMissionTerrain.Key(m_pMisTerr, e.KeyCode, false);
        }

        private void OnDragEnter(object sender, DragEventArgs e)
        {
            // Text gets Copy. Any other data, such as a file list, gets None, so the drop is
            // refused.
            e.Effect = e.Data.GetDataPresent(DataFormats.Text) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// The dropped text is a unit's name, placed at the drop point in client coordinates.
        /// </summary>
        private unsafe void OnDragDrop(object sender, DragEventArgs e)
        {
            // DragEventArgs reports screen coordinates, so the point is mapped into the client
            // area that the mouse handlers also use.
            Point point = PointToClient(new Point(e.X, e.Y));
            if (m_pMisTerr != null)
                IMissionTerrain.Drop(m_pMisTerr, (string)e.Data.GetData(DataFormats.Text), point.X, point.Y);
        }

        private unsafe void dispose_this_object()
        {
            if (m_pMisTerr != null)
                IMissionTerrain.Release(m_pMisTerr);
            m_pMisTerr = null;
            // Once freed, the handles no longer keep the control and scroll bars alive. A handle
            // can be freed only once.
            GCHandle.FromIntPtr(ipThisCtrl).Free();
            GCHandle.FromIntPtr(ipHSBCtrl).Free();
            GCHandle.FromIntPtr(ipVSBCtrl).Free();
        }
    }

    /// <summary>
    /// The handles by which the native side reaches a managed object: a GCHandle as IntPtr.
    /// </summary>
    internal static class ManagedInterfaces
    {
        public static IntPtr getManagedInterface(object managed)
        {
            // Alloc makes a normal handle, which keeps the object alive until the handle is freed.
            return GCHandle.ToIntPtr(GCHandle.Alloc(managed));
        }

        public static IntPtr getHScrollInterface(object managed)
        {
            return getManagedInterface(managed);
        }

        public static IntPtr getVScrollInterface(object managed)
        {
            return getManagedInterface(managed);
        }
    }
}
