/*
 * Hosts a mission terrain view in a Windows Forms user control, with hidden right and bottom
 * scroll bars and mouse, keyboard, drag, paint and resize events routed to handlers. The
 * constructor sets a default file name, builds the child controls, and then fetches IntPtr handles
 * from ManagedInterfaces for the control and both scroll bars. If any step throws, the constructor
 * releases the base control. While a terrain pointer is attached, WndProc claims every key for the
 * control, and Dispose runs dispose_this_object before the base release.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MisTerrViewCtrl
{
    public partial class MisTerrViewCtrlControl : UserControl
    {
        /// <summary>
        /// Native pointer to the attached terrain; WndProc treats null as no terrain attached and
        /// then does not request keys.
        /// </summary>
        protected unsafe IMissionTerrain* m_pMisTerr = null;

        private System.Windows.Forms.VScrollBar vScrollBar1;
        private System.Windows.Forms.HScrollBar hScrollBar1;
        private string FileNameInternal;
        /// <summary>
        /// Handles returned by ManagedInterfaces for this control and its two scroll bars, set once
        /// in the constructor.
        /// </summary>
        private IntPtr ipThisCtrl;
        private IntPtr ipHSBCtrl;
        private IntPtr ipVSBCtrl;

        private System.Windows.Forms.TreeView m_tvSea;
        private System.Windows.Forms.TreeView m_tvSub;
        private System.Windows.Forms.TreeView m_tvAir;
        private System.Windows.Forms.TreeView m_tvLand;
        private System.Windows.Forms.TreeView m_tvOrdnance;
        private System.Windows.Forms.TreeView m_tvExplorer;
        private IntPtr ipTVSeaCtrl;
        private IntPtr ipTVSubCtrl;
        private IntPtr ipTVAirCtrl;
        private IntPtr ipTVLandCtrl;
        private IntPtr ipTVOrdnCtrl;
        private IntPtr ipTVExplCtrl;

        private System.Windows.Forms.ListView m_lvLayers;
        private IntPtr ipLVLayers;
        private System.Windows.Forms.PropertyGrid m_pgLayerProp;
        private IntPtr ipPGLayerProp;
        private System.Windows.Forms.PropertyGrid m_pgObjectProp;
        private IntPtr ipPGObjectProp;

        private System.Windows.Forms.ContextMenuStrip m_contextMenu_Default;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_UnattachedUnit;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_RandomGroup;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_CommandUnit;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_AttachedUnit;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_Waypoint;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_MapNote;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_MapZone;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_MapLocation;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_Objective;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_Trigger;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_Event;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_Node;
        private System.Windows.Forms.ContextMenuStrip m_contextMenu_Lane;
        private IntPtr ipCM_Default;
        private IntPtr ipCM_UnattachedUnit;
        private IntPtr ipCM_RandomGroup;
        private IntPtr ipCM_CommandUnit;
        private IntPtr ipCM_AttachedUnit;
        private IntPtr ipCM_Waypoint;
        private IntPtr ipCM_MapNote;
        private IntPtr ipCM_MapZone;
        private IntPtr ipCM_MapLocation;
        private IntPtr ipCM_Objective;
        private IntPtr ipCM_Trigger;
        private IntPtr ipCM_Event;
        private IntPtr ipCM_Node;
        private IntPtr ipCM_Lane;

        private System.Windows.Forms.ListView m_lvCompEnt;
        private System.Windows.Forms.PropertyGrid m_pgCompEnt;
        private System.Windows.Forms.Form m_fmCompEnt;
        private IntPtr ipCE_Form;
        private IntPtr ipCE_ListView;
        private IntPtr ipCE_PropGrid;

        private System.Windows.Forms.Label lbTimeAcc;
        private IntPtr ipTB_TimeAcc;
        private System.Windows.Forms.DateTimePicker m_dtpStartDate;
        private IntPtr ipTB_StartDate;
        private IntPtr ipTB_SimStart;
        private IntPtr ipTB_SimPause;
        private IntPtr ipTB_SimStop;
        private IntPtr ipSS_StatusStrip;

        private System.Windows.Forms.Form m_fmNodeEdit;
        private IntPtr ipNE_Form;
        private System.Windows.Forms.Form m_fmMapZoneEdit;
        private IntPtr ipMZE_Form;

        private System.ComponentModel.Container components;

        public MisTerrViewCtrlControl()
        {
            // Stays false until the last step succeeds, so the finally block can tell a failed
            // construction from a completed one.
            bool bConstructed = false;

            try
            {
                // Default name, kept until a caller sets FileName.
                FileNameInternal = "1.mis";

                // This call is required by the Windows.Forms Designer.
                InitializeComponent();
                // Must follow InitializeComponent, because the scroll bar fields are null until it
                // creates them.
                ipThisCtrl = ManagedInterfaces.getManagedInterface(this);
                ipHSBCtrl = ManagedInterfaces.getHScrollInterface(hScrollBar1);
                ipVSBCtrl = ManagedInterfaces.getVScrollInterface(vScrollBar1);

                bConstructed = true;
            }
            finally
            {
                // Calls the base Dispose directly rather than the override, so dispose_this_object
                // is not run on a partly built control.
                if (!bConstructed)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Both scroll bars start hidden and are docked to the right and bottom edges. AllowDrop
        /// must be true for DragEnter and DragDrop to fire. Resize and SizeChanged go to two
        /// separate handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.hScrollBar1 = new System.Windows.Forms.HScrollBar();
            this.SuspendLayout();
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar1.Location = new System.Drawing.Point(134, 0);
            this.vScrollBar1.Name = "vScrollBar1";
            this.vScrollBar1.Size = new System.Drawing.Size(16, 150);
            this.vScrollBar1.TabIndex = 0;
            this.vScrollBar1.Visible = false;
            this.vScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnVScroll);
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBar1.Location = new System.Drawing.Point(0, 134);
            this.hScrollBar1.Name = "hScrollBar1";
            this.hScrollBar1.Size = new System.Drawing.Size(134, 16);
            this.hScrollBar1.TabIndex = 1;
            this.hScrollBar1.Visible = false;
            this.hScrollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnHScroll);
            // 
            // MisTerrViewCtrlControl
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.hScrollBar1);
            this.Controls.Add(this.vScrollBar1);
            this.ForeColor = System.Drawing.SystemColors.Control;
            this.Name = "MisTerrViewCtrlControl";
            this.Load += new System.EventHandler(this.OnControlLoad);
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.OnMouseWheel);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnDragDrop);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.OnMouseDown);
            this.Resize += new System.EventHandler(this.OnResize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnDragEnter);
            this.SizeChanged += new System.EventHandler(this.OnSize);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            this.ResumeLayout(false);

        }

        #region Windows Message Handlers

        unsafe protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // 0x0087 is WM_GETDLGCODE, which Windows sends to ask which keys the control handles
            // itself instead of the dialog.
            if (m.Msg == 0x0087) // Check for the 'WM_GETDLGCODE' message
            {
                if (m_pMisTerr != null) // If a mission terrain is attached...
                {
                    // 5 is DLGC_WANTARROWS (1) plus DLGC_WANTALLKEYS (4), so arrow keys and Tab
                    // reach OnKeyDown and OnKeyUp instead of moving focus.
                    m.Result = new IntPtr(5); // ...request arrow keys and all other keys...
                }

                // ...and don't let this message pass any further
            }
            else
            {
                // WM_GETDLGCODE never reaches this call, so with no terrain attached its result
                // stays as it arrived.
                base.WndProc(ref m); // Process all other messages through the standard handler
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Plain wrapper over FileNameInternal with no checks, so null or empty values are stored
        /// as given.
        /// </summary>
        public string FileName
        {
            get { return FileNameInternal; }
            set { FileNameInternal = value; }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block makes sure the base control is released even if
                // dispose_this_object throws.
                try
                {
                    dispose_this_object();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // The finalizer path skips dispose_this_object and only lets the base class
                // release its own resources.
                base.Dispose(false);
            }
        }
    }
}
