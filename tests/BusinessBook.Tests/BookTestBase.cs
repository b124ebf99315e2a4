/*
 * Each test starts as a first start does: its own empty LocalApplicationData (Mono reads it from
 * XDG_DATA_HOME), so the database, the trial file and the branding folder are new. The helpers
 * reach the forms' private handlers and controls the way a click or a typed value would.
 */
using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BusinessBook.Tests;

public abstract class BookTestBase : IDisposable
{
    private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

    protected BookTestBase()
    {
        DataHome = Path.Combine(Path.GetTempPath(), "businessbook-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataHome);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
    }

    protected string DataHome { get; }

    public void Dispose()
    {
        Directory.Delete(DataHome, true);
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
    /// Raises the button's Click as a mouse click does, also on a form that is not shown.
    /// </summary>
    protected static void Click(Button button)
    {
        typeof(Button).GetMethod("OnClick", Members)!.Invoke(button, new object[] { EventArgs.Empty });
    }
}
