/*
 * Declares a contract for producing deep or shallow copies, returned as the reference type T.
 */
using System;
using UnityEngine;

namespace FlexFramework.Excel
{
	public interface ICloneable<T> where T : class
	{
		T DeepClone();
		T ShallowClone();
	}
}
