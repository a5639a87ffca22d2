using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The program's Settings and Subtitles are singletons: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class MessageBoxes
{
	// Runs act while a timer gives each message box it opens this answer; returns their captions.
	// A file or folder dialog that opens takes the next of paths (null: Cancel).
	public static List<string> Answer(DialogResult answer, Action act, params string[] paths)
	{
		List<string> captions = new List<string>();
		Queue<string> next = new Queue<string>(paths);
		// A folder dialog shown twice is one form that keeps its last result: shown again two ticks
		// after its answer, it is asked again.
		Dictionary<Form, int> answered = new Dictionary<Form, int>();
		int tick = 0;
		using (Timer t = new Timer())
		{
			t.Interval = 50;
			t.Tick += delegate
			{
				tick++;
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible && f.DialogResult == DialogResult.None).ToArray())
				{
					captions.Add(box.Text);
					box.DialogResult = answer;
				}
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "DialogForm" && f.Visible
					&& (f.DialogResult == DialogResult.None || answered.ContainsKey(f) && answered[f] < tick - 1)).ToArray())
				{
					answered[form] = tick;
					object dialog = Field(form, "owner");
					string path = next.Dequeue();
					if (path == null)
						form.DialogResult = DialogResult.Cancel;
					else if (dialog is FolderBrowserDialog)
					{
						((FolderBrowserDialog)dialog).SelectedPath = path;
						form.DialogResult = DialogResult.OK;
					}
					else
					{
						((ComboBox)Field(dialog, "fileNameComboBox")).Text = path;
						dialog.GetType().BaseType.GetMethod("OnClickOpenSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
					}
				}
			};
			t.Start();
			act();
		}
		return captions;
	}

	static object Field(object o, string name)
	{
		for (Type t = o.GetType(); ; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
			if (f != null) return f.GetValue(o);
		}
	}
}
