/*
 * Random integers, a hypotenuse helper, an in-place shuffle built on them, and an inclusive range
 * check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lib.Utils {
	public class MathsUtils {

		public static int RandomInteger(int min, int max){
			// Widening by just under half on each side makes rounding land on min..max inclusive;
			// for (0,2), -0.4999..2.4999 rounds to 0, 1 or 2.
			return Mathf.RoundToInt(UnityEngine.Random.Range(min-0.4999f,max+0.4999f));
		}
		
		public static float Pythagore(float a, float b){
			return Mathf.Sqrt(Mathf.Pow(a,2) + Mathf.Pow(b,2));
		}

		public static void ShuffleArray<T>(ref T[] array) {
			
			for (int i = array.Length-1; i > 0; i--){
				
				// j may equal i, so an element can stay where it is.
				int j = RandomInteger(0,i);
				
				T _temp = array[i];
				array[i] = array[j];
				array[j] = _temp;
			}
		}
	}

	public static class Extensions {

		public static bool IsBetween<T>(this T item, T start, T end) {
			return Comparer<T>.Default.Compare(item, start) >= 0 && Comparer<T>.Default.Compare(item, end) <= 0;
		}
	}
}
