// Stand-in for ReactiveUI.Fody: the attribute only; its weaving of change notifications is not rebuilt.
using System;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }
}
