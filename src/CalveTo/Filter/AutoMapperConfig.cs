/*
 * Builds an AutoMapper configuration whose only source of mappings is CustomProfile.
 */
using AutoMapper;

namespace CalveTo.Filter {
    public class AutoMapperConfig {
        public static MapperConfiguration RegisterMappings() {
            return new MapperConfiguration(cfg =>
            {
                cfg.AddProfile(new CustomProfile());
            });
        }
    }
}
