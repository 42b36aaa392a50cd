/*
 * Holds a value of type T together with the age it inherits from AgingObject.
 */
namespace CalvoRio.Core.Patterns
{
	public class AgeLimitedValue<T> : AgingObject
	{
		public AgeLimitedValue() : this(default(T))
		{
		}

		public AgeLimitedValue(T value)
		{
			Value = value;
		}

		public T Value { get; set; }
	}
}
