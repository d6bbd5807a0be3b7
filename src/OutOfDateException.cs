/*
 * Exception whose message is the given text prefixed with "out of date: ".
 */
using System;

public class OutOfDateException : Exception {
	public OutOfDateException(string message) : base("out of date: " + message) { }
}
