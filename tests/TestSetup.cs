using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The program's Settings and Subtitles are singletons: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class MessageBoxes
{
	// Runs act while a timer gives each message box it opens this answer; returns their captions.
	public static List<string> Answer(DialogResult answer, Action act)
	{
		List<string> captions = new List<string>();
		using (Timer t = new Timer())
		{
			t.Interval = 50;
			t.Tick += delegate
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible && f.DialogResult == DialogResult.None).ToArray())
				{
					captions.Add(box.Text);
					box.DialogResult = answer;
				}
			};
			t.Start();
			act();
		}
		return captions;
	}
}
