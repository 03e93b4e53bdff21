using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SharedControls.Tests
{
	/// <summary>Reaches the controls' protected handlers and private parts the way WinForms does.</summary>
	static class Ui
	{
		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static object Call(object target, string name, params object[] args)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(All | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				if (m != null)
				{
					try { return m.Invoke(target, args); }
					catch (TargetInvocationException e) { throw e.InnerException; }
				}
			}
			throw new MissingMethodException(target.GetType().Name, name);
		}

		public static T Get<T>(object target, string name)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
				if (f != null) return (T)f.GetValue(target);
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		public static void Type(Control c, string keys)
		{
			foreach (char ch in keys) Call(c, "OnKeyPress", new KeyPressEventArgs(ch));
		}

		/// <summary>Types through the control's own key handling, as WM_CHAR messages.</summary>
		public static void Keys(Control c, string keys)
		{
			foreach (char ch in keys) Call(c, "WndProc", Message.Create(c.Handle, 0x0102, (IntPtr)ch, IntPtr.Zero));
		}

		public static void Click(Control c, int x, int y, MouseButtons button = MouseButtons.Left)
		{
			Call(c, "OnMouseDown", new MouseEventArgs(button, 1, x, y, 0));
			Call(c, "OnMouseUp", new MouseEventArgs(button, 1, x, y, 0));
		}

		/// <summary>Puts the control on a shown form, as a host program would.</summary>
		public static Form Host(Control c, int width = 400, int height = 300)
		{
			var form = new Form { Width = width, Height = height };
			form.Controls.Add(c);
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>Runs open, which shows a modal form; when a form of type T shows, answer handles it.</summary>
		public static void Answer<T>(Action open, Action<T> answer) where T : Form
		{
			var before = Application.OpenForms.Cast<Form>().ToList();
			var timer = new Timer { Interval = 30 };
			timer.Tick += (s, e) =>
			{
				T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !before.Contains(f));
				if (form != null)
				{
					timer.Stop();
					answer(form);
				}
			};
			timer.Start();
			open();
			timer.Stop();
		}
	}
}
