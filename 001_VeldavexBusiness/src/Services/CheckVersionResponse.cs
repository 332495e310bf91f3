/*
 * Response telling whether a newer version exists and, if so, which one.
 */
using System;
using Veldavex.Business.Model;

namespace Veldavex.Business.Services
{
    public class CheckVersionResponse : ServiceResponse
    {
        public bool NewVersionAvailable { get; set; }

        public Version NewVersion { get; set; }

        
    }
}
