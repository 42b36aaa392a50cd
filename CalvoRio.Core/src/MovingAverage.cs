using System;

namespace CalvoRio.Core
{
	/// <summary>
	/// Calculates the average of the most recently added values.
	/// </summary>
	public class MovingAverage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MovingAverage" /> class.
		/// </summary>
		public MovingAverage()
		{
			// The buffer is not zeroed; AddCount alone limits which slots are read.
			Clear();
		}

		/// <summary>
		/// Adds the <paramref name="value" /> and returns the current average.
		/// </summary>
		/// <param name="value">The value to add.</param>
		public float Add(float value)
		{
			// AddCount stops at the buffer length of 10, which keeps the ushort from overflowing.
			if (AddCount < Values.Length)
				AddCount++;
			Values[NextIndex] = value;

			float average;
			// The first value is its own average, so the division step is skipped.
			if (AddCount == 1)
				average = value;
			else
			{
				float sum = 0;
				// Before the buffer fills, only the first AddCount slots hold data. Example:
				// adding 2 then 4 gives 3.
				int count = Math.Min(AddCount, Values.Length);
				for (int i = 0; i < count; i++)
					sum += Values[i];
				// The division is done in double precision before the result is narrowed to float.
				average = (float)(sum / (double)count);
			}

			NextIndex++;
			// The index wraps, so the newest value overwrites the oldest once 10 values are held.
			if (NextIndex == Values.Length)
				NextIndex = 0;
			return average;
		}

		/// <summary>
		/// Clears all values.
		/// </summary>
		public void Clear()
		{
			NextIndex = 0;
			AddCount = 0;
		}

		private ushort AddCount { get; set; }
		private ushort NextIndex { get; set; }
		private float[] Values { get; } = new float[10];
	}
}
