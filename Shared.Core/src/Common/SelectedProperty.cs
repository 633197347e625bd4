/*
 * Holds a reflected property with its parent type, root type and root instance; the setters are
 * internal, so only code in this assembly fills it.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Shared.Core.Common
{
    public class SelectedProperty
    {
        public bool AreParentAndRootTheSame { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
        public PropertyInfo Property { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
        /// <summary>
        /// Reads Property.Name on every call, so it throws NullReferenceException while Property is
        /// unset.
        /// </summary>
        public string PropertyName { [MethodImpl(MethodImplOptions.NoInlining)] get { return Property.Name; } }
        public Type ParentType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
        public Type RootType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }

        public object RootInstance { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] internal set; }
    }
}
