/*
 * Shared small types: a settable pair, a serializable center-and-size region, and a comparer that
 * matches byte arrays by their content.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 전역적으로 사용되는 자료 클래스
public class Pair<T,U> {

	public Pair() {
	}

	public Pair(T first, U second) {
		this.First = first;
		this.Second = second;
	}

	public T First { get; set; }
	public U Second { get; set; }
}

// 범위 정의 클래스
[Serializable]
public class Region {
	public Vector3 center = Vector3.zero;
	public Vector3 size = Vector3.zero;
}

public class ByteArrayComparer : IEqualityComparer<byte[]> {

	public bool Equals(byte[] left, byte[] right) {
		// Two nulls are equal; a null against an array is not.
		if (left == null || right == null) {
			return left == right;
		}
		if (left.Length != right.Length) {
			return false;
		}
		
		for (int i = 0; i < left.Length; i++) {
			if (left[i] != right[i]) {
				return false; 
			}
		}
		return true;
	}

	public int GetHashCode(byte[] key)
	{
		if (key == null) {
			throw new ArgumentNullException("key");
		}
		
		// Summing bytes makes content-equal arrays hash alike; {1,2} and {2,1} both give 3, and
		// Equals still tells them apart.
		int sum = 0;
		foreach (byte cur in key) {
			sum += cur;
		}
		return sum;
	}
}
