/*
 * Counts recent timeout timestamps, keeping at most MaxCount of them, and reports a timeout once
 * MaxCount stamps are younger than MaxAgeMilliseconds.
 */
using System;
using CalvoRio.Core.Collections;

namespace CalvoRio.Core.Patterns
{
	public class TimeoutCounter
	{
		public void Add()
		{
			// Trimming runs only when AddEx reports an add, dropping the oldest entries beyond
			// MaxCount.
			if (_timeouts.AddEx(DateTime.Now))
			{
				while (_timeouts.Count > MaxCount)
				{
					_timeouts.RemoveRange(0, _timeouts.Count - MaxCount);
				}
			}
		}

		public void Clear()
		{
			_timeouts.Clear();
		}

		public int Count
		{
			get
			{
				int count = _timeouts.Count;
				// Stale entries are pruned only when the list is full; below MaxCount the raw
				// count is returned. Example: MaxCount 3, MaxAgeMilliseconds 1000, stamps 1.5 s,
				// 0.5 s and 0.2 s old: the first is removed, Count is 2 and IsTimedOut is false.
				if (count >= MaxCount)
				{
					DateTime thresholdTime = DateTime.Now.AddMilliseconds(-MaxAgeMilliseconds);
					for (int index = 0; index < count; index++)
					{
						if (_timeouts[index] <= thresholdTime)
						{
							_timeouts.RemoveAt(index);
							// Index and count step back together after RemoveAt so the entry that
							// shifted into this slot is checked too.
							index--;
							count--;
						}
					}
				}
				return count;
			}
		}

		public bool IsTimedOut => Count >= MaxCount;

		public int MaxAgeMilliseconds
		{
			get => _maxAgeMilliseconds;
			set
			{
				if (value < 1)
				{
					throw new ArgumentException(nameof(MaxAgeMilliseconds) + " cannot be set to less than 1.", nameof(value));
				}
				_maxAgeMilliseconds = value;
			}
		}
		private readonly SingleItemList<DateTime> _timeouts = new SingleItemList<DateTime>();
		private int _maxAgeMilliseconds = 1000;

		public int MaxCount
		{
			get => _maxCount;

			set
			{
				if (value < 1)
				{
					throw new ArgumentException(nameof(MaxCount) + " cannot be set to less than 1.", nameof(value));
				}
				_maxCount = value;
			}
		}
		private int _maxCount = 1;

		/// <summary>
		/// Drops the oldest timestamp, if there is one.
		/// </summary>
		public void Remove()
		{
			if (_timeouts.Count > 0)
			{
				_timeouts.RemoveAt(0);
			}
		}
	}
}
