using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using JetBrains.Annotations;
using CalvoRio.Core.Extensions;

namespace CalvoRio.Core
{
	/// <summary>
	/// A type converter for an Enum that can return either the value or a custom value using <see cref="DisplayNameExAttribute"/>.
	/// </summary>
	/// <typeparam name="T">The type or enum to be converted.</typeparam>
	/// <example>
	/// <![CDATA[
	/// public class EnumSample : PropertyGridObject
	/// {
	/// 	public enum TimeFormats : uint
	/// 	{
	/// 		[DisplayNameEx("12 Hour")]
	/// 		Time12Hour,
	/// 		[DisplayNameEx("24 Hour")]
	/// 		Time24Hour
	/// 	}
	/// 
	/// 	private TimeFormats _timeFormat = TimeFormats.Time12Hour;
	/// 
	///		[TypeConverter(typeof(EnumConverterEx<TimeFormats>))]
	/// 	public TimeFormats TimeFormat { get => _timeFormat; set { Utility.SetValue(ref _timeFormat, value); RaisePropertyChanged(); }
	/// 
	///		public string GetTimeWithFormat()
	///		{
	///			DateTime dt = DateTime.Now;
	///			// Check wither the enum is a certain value.
	///			if (_timeFormat == TimeFormats.Time12Hour)
	///				// 12 hour time
	///				return dt.ToString("hh:mm:ss tt");
	///			// 24 hour time
	///			return dt.ToString("HH:mm:ss");
	///		}
	/// }
	/// ]]></example>
	[PublicAPI]
	public class EnumConverterEx<T> : EnumConverter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EnumConverterEx{T}"/> class.
		/// </summary>
		public EnumConverterEx() : this(null)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EnumConverterEx{T}" /> class.
		/// </summary>
		/// <param name="showOnly">Only specific values to show. Useful when only some values are to be used.</param>
		public EnumConverterEx(IReadOnlyCollection<T> showOnly = null) : base(typeof(T))
		{
			// These two maps must stay mirror images, because each display name is looked up in
			// both directions.
			MapDisplayToValue = new Dictionary<string, object>();
			MapValueToDisplay = new Dictionary<object, string>();

			Type enumType = typeof(T);
			string[] names = Enum.GetNames(enumType);
			Array values = Enum.GetValues(enumType);
			// Enum.GetNames and Enum.GetValues return the members in the same order, so index i
			// pairs a name with its value.
			for (int i = 0; i < names.Length; i++)
			{
				string name = names[i];
				object value = values.GetValue(i);
				bool show = true;
				// When showOnly is null or empty, every member is shown.
				if (showOnly != null && showOnly.Count > 0)
				{
					show = false;
					// This comparison calls Equals on the boxed enum value, so members with the
					// same numeric value all match.
					foreach (T item in showOnly)
						if (item.Equals(value))
						{
							show = true;
							break;
						}
				}

				if (!show)
					continue;

				// The DisplayNameEx attribute wins over the spaced member name.
				DisplayNameExAttribute displayName = (DisplayNameExAttribute)Attribute.GetCustomAttribute(enumType.GetField(name), typeof(DisplayNameExAttribute));
				name = displayName != null ? displayName.Name : name.GetSpaced(true);
				// Add throws on a duplicate key, so two members with the same display name or the
				// same value fail at construction.
				MapDisplayToValue.Add(name, value);
				MapValueToDisplay.Add(value, name);
			}
		}

		/// <inheritdoc />
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		/// <inheritdoc />
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		/// <inheritdoc />
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// get stringvalue and check if there is an entry in displaymap for it
			string stringValue = value as string;
			// Text that is not in the map falls back to EnumConverter, which can still parse raw
			// member names.
			if (stringValue == null || !MapDisplayToValue.ContainsKey(stringValue))
				return base.ConvertFrom(context, culture, value);
			// use the new value method in displaymap to get the value
			return MapDisplayToValue[stringValue];
		}

		/// <inheritdoc />
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// get the passed in value and start trying to convert it
			if (destinationType == typeof(string) && value != null && MapValueToDisplay.ContainsKey(value))
				// return the new value method in display map to get the new value
				return MapValueToDisplay[value];
			// Values left out by showOnly are formatted by the base converter.
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Get the display value given the value passed.
		/// </summary>
		/// <param name="value">The value to get the display value for.</param>
		public string GetDisplay(T value)
		{
			// This throws KeyNotFoundException for a value left out by showOnly.
			return MapValueToDisplay[value];
		}

		/// <inheritdoc />
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Returning true makes a property grid show a drop-down list.
			return true;
		}

		/// <inheritdoc />
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The list holds only the mapped values, so showOnly limits the choices offered.
			return new StandardValuesCollection(MapValueToDisplay.Keys);
		}


		/// <summary>
		/// A map from the string value to an actual value.
		/// </summary>
		private Dictionary<string, object> MapDisplayToValue { get; }

		/// <summary>
		/// A map from the actual value to <see langword="string"/>-based display value.
		/// </summary>
		private Dictionary<object, string> MapValueToDisplay { get; }
	}
}
