/*
 * Contract for creating a ConditionItemsService bound to one package id.
 */
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.ConditionItems
{
    public interface IConditionItemsServiceFactory
    {
        ConditionItemsService Create(System.Guid packageId);
    }
}
