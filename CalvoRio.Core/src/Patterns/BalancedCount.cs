/*
 * Thread-safe counter that must not go below zero or past long.MaxValue; a step that crosses
 * either limit is undone before it throws.
 */
using System;
using System.Threading;

namespace CalvoRio.Core.Patterns
{
	public class BalancedCount
	{
		public long Count => Interlocked.Read(ref _count);
		private long _count;

		public long Decrement()
		{
			long count = Interlocked.Decrement(ref _count);
			if (count < 0)
			{
				// Undoing the decrement first means a stray Decrement at zero leaves the count at
				// 0.
				Increment();
				throw new InvalidOperationException($"A {nameof(BalancedCount)} object was decremented below 0. There is a mismatched number of Increment/Decrement calls.");
			}
			return count;
		}

		public long Increment()
		{
			long count = Interlocked.Increment(ref _count);
			// Interlocked.Increment wraps long.MaxValue to long.MinValue, so seeing MinValue means
			// overflow, and Decrement wraps it back to MaxValue.
			if (count == long.MinValue)
			{
				Decrement();
				throw new InvalidOperationException("The balanced count cannot exceed long.MaxValue.");
			}
			return count;
		}

		public bool IsZero => Count == 0;
	}
}
