/*
 * Autofac module that registers every ControllerBase-derived type in the application assembly,
 * excluding ControllerBase itself. Property injection is turned on for them, so their public
 * settable properties are filled from the container.
 */
using Autofac;
using Microsoft.AspNetCore.Mvc;

namespace CalveTo.Filter
{

    public class AutofacPropertityModuleReg : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            //获取 ControllerBase 类型
            var controllerBaseType = typeof(ControllerBase);
            //注册要通过反射创建的组件
            builder.RegisterAssemblyTypes(typeof(Program).Assembly)
            .Where(t => controllerBaseType.IsAssignableFrom(t) && t != controllerBaseType).PropertiesAutowired();//设置 Controller 基类以外的对象的属性自动注入//必须公开属性
        }
    }
}
