// Stand-in for ReactiveUI.Fody (not served): the [Reactive] attribute as a plain marker. There is
// no IL weaving here, so a property marked with it does not raise change notifications.
using System;

namespace ReactiveUI.Fody.Helpers;

[AttributeUsage(AttributeTargets.Property)]
public sealed class ReactiveAttribute : Attribute
{
}
