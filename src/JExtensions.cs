using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Zensator
{
	/// <summary>
	/// Extension calls used across the game. MinBy and TryAdd come from .NET itself.
	/// </summary>
	public static class JExtensions
	{
		/// <summary>
		/// Lets the task run on without being awaited; an error it ends with goes to the log.
		/// </summary>
		public static async void WrapErrors(this Task task)
		{
			try
			{
				await task;
			}
			catch (Exception e)
			{
				JLogger.WriteError(e.ToString());
			}
		}

		public static bool TryRemove<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
		{
			return dictionary.Remove(key);
		}

		/// <summary>
		/// The value under key, or default_value when there is none.
		/// </summary>
		public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue default_value = default(TValue))
		{
			TValue value;
			return dictionary.TryGetValue(key, out value) ? value : default_value;
		}

		public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (var item in items)
				action(item);
		}

		public static bool IsNullOrEmpty<T>(this T[] array)
		{
			return array == null || array.Length == 0;
		}

		/// <summary>
		/// Throws as int.Parse does when the text is no number.
		/// </summary>
		public static int ToInt(this string text)
		{
			return int.Parse(text);
		}
	}
}
