/*
 * Declares four AutoMapper maps, matched by member name: Sys_Menu to MenuDTO, RegistrationDTO to
 * Sys_CompanyRegistration, and Dt_OutOrderAndStock and Dt_Task to their _Hty types.
 */
using AutoMapper;
using DORDEBEX_DTO.Order;
using DORDEBEX_DTO.System;
using DORDEBEX_Model.Models;

namespace CalveTo.Filter
{
    public class CustomProfile : Profile
    {
        public CustomProfile()
        {
            CreateMap<Sys_Menu, MenuDTO>();
            CreateMap<RegistrationDTO, Sys_CompanyRegistration>();
            CreateMap<Dt_OutOrderAndStock, Dt_OutOrderAndStock_Hty>();
            CreateMap<Dt_Task, Dt_Task_Hty>();
        }

    }
}
