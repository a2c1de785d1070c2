/*
 * Declares the generic type History<T>, which has no members, and aliases Object to System.Object
 * in this file.
 */
using System;

using Object = System.Object;

public class History<T>
{
}
