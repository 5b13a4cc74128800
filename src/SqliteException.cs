/*
 * Exception type that carries only a message, passed on to the base Exception.
 */
using System;

public class SqliteException : Exception {
    public SqliteException(string message) : base(message) { }
}
