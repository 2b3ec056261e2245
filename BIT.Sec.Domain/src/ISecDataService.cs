/*
 * Disposable store contract: checks and describes its data, reads a SecAssembly and writes one
 * asynchronously.
 */
using BIT.Sec.Domain.Models;
using System;
using System.Threading.Tasks;

namespace BIT.Sec.Domain
{
    public interface ISecDataService : IDisposable
    {
        bool IsCorrectData();
        string GetDataDescription();

        Task WriteModelData(SecAssembly model);
        SecAssembly ReadModel();
    }
}
