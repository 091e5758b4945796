// Stand-in for the Windows Runtime (Windows.Foundation, System.WindowsRuntimeSystemExtensions): PropertySet, metadata attributes, IAsyncAction over a Task.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);

    /// <summary>An asynchronous action; here it wraps a Task (see AsAsyncAction/AsTask).</summary>
    public interface IAsyncAction
    {
    }

    /// <summary>
    /// Only Width and Height here; the Windows Rect also has X and Y.
    /// </summary>
    public struct Rect
    {
        public double Width { get; init; }
        public double Height { get; init; }
    }
}

namespace Windows.Foundation.Collections
{
    /// <summary>A string to object dictionary.</summary>
    public sealed class PropertySet : Dictionary<string, object>
    {
    }
}

namespace Windows.Foundation.Metadata
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class DefaultOverloadAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class VersionAttribute : Attribute
    {
        public VersionAttribute(uint version)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class StaticAttribute : Attribute
    {
        public StaticAttribute(Type type, uint version)
        {
        }
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        sealed class TaskAction : IAsyncAction
        {
            internal Task Task;
        }

        public static IAsyncAction AsAsyncAction(this Task source)
        {
            return new TaskAction { Task = source ?? throw new ArgumentNullException(nameof(source)) };
        }

        public static Task AsTask(this IAsyncAction source)
        {
            var action = source as TaskAction;
            // Only actions made by AsAsyncAction convert here. In Windows, AsTask accepts any
            // IAsyncAction and waits for it to complete instead of throwing.
            if (action == null)
                throw new ArgumentException("Not an action made by AsAsyncAction.", nameof(source));
            return action.Task;
        }
    }
}
