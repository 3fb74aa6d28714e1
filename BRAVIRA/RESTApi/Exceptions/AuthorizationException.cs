/*
 * An exception type that adds no members to Exception and is recognised only by its type.
 */
using System;

namespace BRAVIRA.RESTApi.Exceptions
{
    public class AuthorizationException : Exception
    {
    }
}
