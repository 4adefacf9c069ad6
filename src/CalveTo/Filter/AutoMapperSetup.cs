/*
 * Extension method that registers AutoMapper in the service collection, scanning the assembly
 * holding AutoMapperConfig for profiles such as CustomProfile.
 */
using Microsoft.Extensions.DependencyInjection;
using System;

namespace CalveTo.Filter {
    public static class AutoMapperSetup
    {
        public static void AddAutoMapperSetup(this IServiceCollection services)
        {
            if (services == null) throw new ArgumentNullException(nameof(services));

            services.AddAutoMapper(typeof(AutoMapperConfig));
            AutoMapperConfig.RegisterMappings();
        }
    }
}
