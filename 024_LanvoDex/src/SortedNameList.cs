/*
 * Default construction forwards true to the constructor that takes a bool.
 */
using System.Collections;

internal partial class SortedNameList : SortedList {

	public SortedNameList() : this (true) {
	}
}
