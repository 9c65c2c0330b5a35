/*
 * Implemented by classes that add their own AutoMapper maps during the startup scan.
 */
using AutoMapper;

namespace Ser.Interfaces.AutoMapper
{
    interface ICustomMapps
    {
        void CreateMapp(IMapperConfigurationExpression configuration);
    }
}
