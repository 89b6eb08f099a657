/*
 * Defines a disposable builder exposing a readable and writable DevTreeModel.
 */
using System;
using Termostat6.Tree;


namespace Termostat6.Builder
{
    public interface ITree_Builder : IDisposable
    {
        DevTreeModel DTm { get; set; }
    }
}
