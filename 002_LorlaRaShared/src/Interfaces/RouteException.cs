/*
 * An exception that carries an ExceptionType category. One constructor wraps an inner exception
 * with a message. The other records only the category and leaves the base message at its default.
 */
using System;

namespace LorlaRa.Shared.Interfaces;
public class RouteException : Exception
{
    public enum ExceptionType
    {
        Unexpected,
        BadParameter,
        NotFound,
        NoAccess
    }

    public RouteException.ExceptionType Type { get; set; }

    public RouteException(Exception ex, string message, RouteException.ExceptionType exceptionType)
        : base(message, ex)
    {
        Type = exceptionType;
    }

    public RouteException(RouteException.ExceptionType exceptionType)
    {
        Type = exceptionType;
    }
}
