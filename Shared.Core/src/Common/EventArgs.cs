/*
 * Event arguments that carry a single settable value of type T.
 */
using System;

namespace Shared.Core.Common
{public class EventArgs<T> : EventArgs { public EventArgs(T value) { Value = value; }
public T Value { get; set; } } }
