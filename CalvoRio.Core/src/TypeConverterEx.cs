using System;
using System.ComponentModel;

namespace CalvoRio.Core
{
	/// <summary>
	/// A type converter that ensures properties are always shown in a property grid.
	/// </summary>
	/// <typeparam name="T">The type to convert.</typeparam>
	public class TypeConverterEx<T> : TypeConverter
	{
		/// <inheritdoc />
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			// Returning true lets a property grid expand the object.
			return true;
		}

		/// <inheritdoc />
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// The properties come from T, not from the instance's runtime type, and only members
			// marked browsable are kept.
			return TypeDescriptor.GetProperties(typeof(T), new Attribute[] {new BrowsableAttribute(true)});
		}
	}
}
