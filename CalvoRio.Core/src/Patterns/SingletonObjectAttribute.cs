/*
 * Marker attribute that holds no data and applies only to classes.
 */
using System;

namespace CalvoRio.Core.Patterns
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SingletonObjectAttribute : Attribute
    {
    }
}
