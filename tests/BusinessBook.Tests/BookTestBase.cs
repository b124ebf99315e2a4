/*
 * Each test starts as a first start does: its own empty LocalApplicationData (Mono reads it from
 * XDG_DATA_HOME), so the database, the trial file and the branding folder are new. The helpers
 * reach the forms' private handlers and controls the way a click or a typed value would, and answer
 * the modal dialogs those open as the user would.
 */
using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BusinessBook.Tests;

public abstract class BookTestBase : IDisposable
{
    private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

    private readonly Queue<Action<Form>> _answers = new();
    private readonly List<Form> _answered = new();

    protected BookTestBase()
    {
        DataHome = Path.Combine(Path.GetTempPath(), "businessbook-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataHome);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
        Application.Idle += AnswerDialog;
    }

    protected string DataHome { get; }

    /// <summary>
    /// The titles of the dialogs that opened with no answer waiting; each was cancelled.
    /// </summary>
    protected List<string> UnansweredDialogs { get; } = new();

    public void Dispose()
    {
        Application.Idle -= AnswerDialog;
        Directory.Delete(DataHome, true);
    }

    /// <summary>
    /// Queues the answer to the next modal dialog, given once it is on screen: fill it in and press
    /// one of its buttons. A dialog the answer leaves open is cancelled.
    /// </summary>
    protected void Answer<T>(Action<T> answer) where T : Form
    {
        _answers.Enqueue(dialog => answer((T)dialog));
    }

    private void AnswerDialog(object? sender, EventArgs e)
    {
        Form? dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
        if (dialog is null || _answered.Contains(dialog)) return;
        _answered.Add(dialog);
        if (_answers.Count > 0) _answers.Dequeue()(dialog);
        else UnansweredDialogs.Add(dialog.Text);
        if (dialog.DialogResult == DialogResult.None) dialog.DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// Clicks the button with this text anywhere on the form or dialog.
    /// </summary>
    protected static void Press(Control form, string text)
    {
        Click(Controls(form).OfType<Button>().First(b => b.Text == text));
    }

    private static IEnumerable<Control> Controls(Control parent)
    {
        return parent.Controls.Cast<Control>().SelectMany(c => Controls(c).Prepend(c));
    }

    /// <summary>
    /// The main window's menu item, reached through the menu bar path such as "Business", "Book
    /// Settings...".
    /// </summary>
    protected static ToolStripMenuItem MenuItem(Form book, params string[] path)
    {
        ToolStripItemCollection items = book.MainMenuStrip!.Items;
        ToolStripMenuItem item = null!;
        foreach (string text in path)
        {
            item = items.OfType<ToolStripMenuItem>().Single(i => i.Text == text);
            items = item.DropDownItems;
        }
        return item;
    }

    protected static object? Call(object target, string method, params object?[] args)
    {
        return target.GetType().GetMethod(method, Members)!.Invoke(target, args);
    }

    protected static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, Members)!.GetValue(target)!;
    }

    /// <summary>
    /// Offers the Enter key to the control as a key press does, and tells whether its form took
    /// the key for the default button instead of the control.
    /// </summary>
    protected static bool FormTakesEnter(Control control)
    {
        Message enter = Message.Create(control.Handle, 0x0100, (IntPtr)Keys.Enter, IntPtr.Zero);
        return control.PreProcessMessage(ref enter);
    }

    /// <summary>
    /// Raises the button's Click as a mouse click does, also on a form that is not shown.
    /// </summary>
    protected static void Click(Button button)
    {
        typeof(Button).GetMethod("OnClick", Members)!.Invoke(button, new object[] { EventArgs.Empty });
    }
}
