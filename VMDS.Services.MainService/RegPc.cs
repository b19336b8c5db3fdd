/*
 * Pairs a client PC with the time it last polled.
 */
using System;
using VMDS.Business.Entities;

namespace VMDS.Services.MainService
{
    class RegPc
    {
        public ClientPC PC { get; set; }
        public DateTime LastConnect { get; set; }
    }
}
