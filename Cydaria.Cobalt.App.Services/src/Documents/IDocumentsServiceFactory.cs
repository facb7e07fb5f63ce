/*
 * Contract for creating a DocumentsService bound to one package id.
 */
using System;

namespace Cydaria.Cobalt.App.Services.Documents
{
    public interface IDocumentsServiceFactory
    {
        DocumentsService Create(System.Guid packageId);
    }
}
