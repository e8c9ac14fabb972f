/*
 * Declares an exception type that adds no state of its own, passing any message and inner
 * exception to System.Exception.
 */
using System;

public class InvalidGameStatusRequestException : System.Exception
{
    public InvalidGameStatusRequestException () { }
    public InvalidGameStatusRequestException (string message) : base (message) { }
    public InvalidGameStatusRequestException (string message, Exception inner) : base (message, inner) { }
}
