/*
 * Sets an Environments instance's Current to the first argument, or to "production" without one,
 * and prints it as read through IEnvironments.
 */
using System;
using Unity.Services.Core.Environments.Internal;

class Program
{
    static void Main(string[] args)
    {
        IEnvironments environments = new Environments { Current = args.Length > 0 ? args[0] : "production" };
        Console.WriteLine(environments.Current);
    }
}
