/*
 * An attribute allowed on any target, several times per target, each instance carrying a Type and
 * an optional message.
 */
using System;

[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
public class ContractorAttribute : Attribute
{
    public Type tp;
    public string msg;
    public ContractorAttribute(Type tp, string msg = "")
    {
        this.tp = tp;
        this.msg = msg;
    }
}
