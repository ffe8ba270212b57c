using System;
using System.Windows.Forms;
using MisTerrViewCtrl;

// The mission editor's window: the map view docked in a form, for the mission file given as the first argument.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var view = new MisTerrViewCtrlControl { Dock = DockStyle.Fill };
        if (args.Length > 0)
            view.FileName = args[0];
        var form = new Form { Text = "Mission Editor - " + view.FileName, Width = 640, Height = 480 };
        form.Controls.Add(view);
        Application.Run(form);
    }
}
