/*
 * Tells the component model that the type has sub-properties and returns T's property descriptors
 * for any value.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
namespace Shared.Core.Serializer
{
	public class GenericTypeConverter<T> : TypeConverter
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GenericTypeConverter()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// value and attributes are ignored, so the descriptors come from T even when value has
			// a more derived runtime type.
			return TypeDescriptor.GetProperties(typeof(T));
		}
	}
}
