using System;

namespace CalvoRio.Core
{
	/// <summary>
	/// Attribute used to override the display/fiend name in a Class/Struct/Enum.
	/// </summary>
	/// <remarks>Specs for using with an enum can be found <see cref="EnumConverterEx{T}">here</see>.</remarks>
	/// <example>
	/// See EnumConverterEx
	/// </example>
	public class DisplayNameExAttribute : Attribute
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DisplayNameExAttribute"/> class.
		/// </summary>
		/// <param name="name">The name to use.</param>
		public DisplayNameExAttribute(string name)
		{
			// No check is made here, so a null or empty name reaches the converter as it is.
			Name = name;
		}

		/// <summary>
		/// Gets the display name.
		/// </summary>
		/// <value>The display name.</value>
		public string Name { get; }
	}
}
