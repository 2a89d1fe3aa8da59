using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Diagdata.Model;

namespace Diagdata.Tests
{
    /// <summary>
    /// Opens dumps the way the form does and reaches the private members that the form reads.
    /// </summary>
    public static class TestUtil
    {
        public static string DumpDir => Path.Combine(Path.GetDirectoryName(typeof(TestUtil).Assembly.Location), "dumps");

        public static string Dump(string name) => Path.Combine(DumpDir, name);

        /// <summary>A fresh temporary folder for files a test writes.</summary>
        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "diagdata-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A FileReader with a dump read through analyseFile, as Diagdata.openFile does (dialogs off,
        /// handlers on the three update events).
        /// </summary>
        public class Opened
        {
            public FileReader Reader;
            public TreeView Tree = new TreeView();
            public RichTextBox Text1 = new RichTextBox();
            public RichTextBox Text2 = new RichTextBox();
            public Settings Settings = new Settings();
            public ErrorHandler Err = new ErrorHandler();
            public string Message;
            public string FileName;

            /// <summary>all nodes of the navigation tree, depth first</summary>
            public TreeNode[] AllNodes => Flatten(Tree.Nodes);

            /// <summary>the first node whose text starts with the given path parts, one per level</summary>
            public TreeNode Find(params string[] path) => FindPath(Tree.Nodes, path);
        }

        public static Opened Open(string file, FileReader.ReadMode mode = FileReader.ReadMode.DEFAULT)
        {
            var o = new Opened { FileName = file };
            o.Settings.mDialogBoxVisible = false;
            o.Reader = new FileReader(IntPtr.Size == 8);
            o.Reader.OnLabelUpdate += (s, e) => { };
            o.Reader.OnProgressUpdate += (s, e) => { };
            o.Reader.OnReloadUpdate += (s, e) => { };
            o.Message = o.Reader.analyseFile(ref o.Text1, ref o.Text2, ref o.Tree, ref o.FileName, mode, ref o.Settings, ref o.Err);
            return o;
        }

        public static TreeNode[] Flatten(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(Flatten(n.Nodes))).ToArray();

        public static TreeNode FindPath(TreeNodeCollection nodes, params string[] path)
        {
            TreeNode found = null;
            foreach (string part in path)
            {
                found = nodes.Cast<TreeNode>().FirstOrDefault(n => n.Text.StartsWith(part));
                if (found == null) return null;
                nodes = found.Nodes;
            }
            return found;
        }

        public static IEnumerable<Control> Flatten(Control c) =>
            c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Flatten(x)));

        /// <summary>
        /// Answers the next modal window that isIt picks, from a timer that ticks inside the modal
        /// loop; after 20 s every modal window is closed, so a test can't hang.
        /// </summary>
        public static void OnNextModal(Func<Form, bool> isIt, Action<Form> answer)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            DateTime end = DateTime.Now.AddSeconds(20);
            timer.Tick += (s, e) =>
            {
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && isIt(f));
                if (modal == null && DateTime.Now < end) return;
                timer.Dispose();
                if (modal != null)
                    answer(modal);
                else
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                        f.Close();
            };
            timer.Start();
        }

        /// <summary>types the path into the next file dialog's name box and presses its Open / Save button</summary>
        public static void AnswerFileDialog(string path, Func<Form, bool> isIt)
        {
            OnNextModal(isIt, dlg =>
            {
                Flatten(dlg).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                ((Button)dlg.AcceptButton).PerformClick();
            });
        }

        /// <summary>
        /// Runs an action that opens modal dialogs: a timer hands each open dialog once to answer, which
        /// closes it; a dialog still open a tick later is closed, so no test hangs.
        /// </summary>
        public static void Answering(Action<Form> answer, Action action)
        {
            var seen = new HashSet<Form>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                    {
                        if (seen.Add(f)) answer(f);
                        else f.Close();
                    }
                };
                timer.Start();
                action();
            }
        }

        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>a private field or property of an object</summary>
        public static T Get<T>(object obj, string name)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All);
                if (f != null) return (T)f.GetValue(obj);
                var p = t.GetProperty(name, All);
                if (p != null) return (T)p.GetValue(obj);
            }
            throw new MissingMemberException(obj.GetType().Name, name);
        }

        public static void Set(object obj, string name, object value)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All);
                if (f != null) { f.SetValue(obj, value); return; }
                var p = t.GetProperty(name, All);
                if (p != null) { p.SetValue(obj, value); return; }
            }
            throw new MissingMemberException(obj.GetType().Name, name);
        }

        /// <summary>calls a private method, chosen by name and argument count</summary>
        public static object Call(object obj, string name, params object[] args)
        {
            var m = obj.GetType().GetMethods(All).First(x => x.Name == name && x.GetParameters().Length == args.Length);
            try { return m.Invoke(obj, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }
    }
}
