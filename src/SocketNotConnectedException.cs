/*
 * Exception type signalling an unconnected socket, with the usual empty, message and
 * message-plus-inner-exception constructors.
 */
using System;

public class SocketNotConnectedException : System.Exception
{
    public SocketNotConnectedException () { }
    public SocketNotConnectedException (string message) : base (message) { }
    public SocketNotConnectedException (string message, Exception inner) : base (message, inner) { }
}
