/*
 * Builds the global AutoMapper configuration by scanning the executing assembly's public types.
 * DefineMaps passes those types to two loaders inside one Mapper.Initialize call. The first loader
 * adds a plain map for each concrete class that implements IMapFrom<T>. The second lets
 * ICustomMapps implementations add their own maps to the same configuration expression.
 */
using AutoMapper;
using Ser.Interfaces.AutoMapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;

namespace Ser.App_Start
{

    class AutoMapperConfig
    {

        public static void DefineMaps()
        {
            var assembly = Assembly.GetExecutingAssembly();

            // GetExportedTypes returns only public types, so a non-public view model gets no map.
            var types = assembly.GetExportedTypes();

            Mapper.Initialize(cfg =>
            {
                LoadStandardMapps(types, cfg);

                LoadCustomMapps(types, cfg);
            });
        }

        private static void LoadStandardMapps(IEnumerable<Type> types, IMapperConfigurationExpression cfg)
        {
            // For example, a class FooVM that implements IMapFrom<Foo> yields
            // CreateMap(typeof(Foo), typeof(FooVM)), with source and destination taken from the
            // generic argument.
            var maps = types
                .SelectMany(t => t.GetInterfaces(),
                    (t, i) => new { t, i }
                    )
                .Where(c => c.i.IsGenericType
                    && c.i.GetGenericTypeDefinition() == typeof(IMapFrom<>)
                    && !c.t.IsAbstract
                    && !c.t.IsInterface)
                .Select(c => new
                {
                    Source = c.i.GetGenericArguments()[0],
                    Destination = c.t
                })
                .ToArray();

            foreach (var map in maps)
            {
                cfg.CreateMap(map.Source, map.Destination);
            }
        
        }

        private static void LoadCustomMapps(IEnumerable<Type> types, IMapperConfigurationExpression cfg)
        {
            var customMaps = types
                .SelectMany(t => t.GetInterfaces(),
                    (t, i) => new { t, i })
                .Where(c => typeof(ICustomMapps).IsAssignableFrom(c.t)
                    && !c.t.IsAbstract
                    && !c.t.IsInterface)
                .Select(c => (ICustomMapps)Activator.CreateInstance(c.t))
                .ToArray();

            foreach (var map in customMaps)
            {
                map.CreateMapp(cfg);
            }

        }


    }
}
