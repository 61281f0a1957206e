using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

/// <summary>Answers the modal dialogs of Mono's WinForms from the UI thread, by a timer that polls the open forms.</summary>
static class Dialogs
{
  /// <summary>Runs action; each file dialog it opens gets path typed in and accepted (null: cancelled), each message box is accepted. Gives the message boxes' texts.</summary>
  public static List<string> Answer(string path, Action action)
  {
    var texts = new List<string>();
    var answered = new HashSet<Form>();
    using (var timer = new Timer { Interval = 50 })
    {
      timer.Tick += (s, e) =>
      {
        var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && !f.InvokeRequired && !answered.Contains(f));
        if (form == null) return;
        var message = form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
        var name = form.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
        if (message == null && name == null) return;
        answered.Add(form);
        if (message != null) texts.Add((string)message.GetValue(form));
        else if (path != null) name.Text = path;
        ((Button)(message != null || path != null ? form.AcceptButton : form.CancelButton)).PerformClick();
      };
      timer.Start();
      action();
    }
    return texts;
  }
}
