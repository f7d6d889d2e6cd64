/*
 * Stores one int limit, which starts at Int32.MinValue until it is set.
 */
using System;

internal class IntLimit
	: ElementNode {
	internal int Limit {
		get {
			return limit;
		}
		set {
			limit = value;
		}
	}

	private int limit = System.Int32.MinValue;
}
