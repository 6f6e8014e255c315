<%@ Application Language="C#" Inherits="Dorneno.Zgw.Zrc.Web.WebApiApplication" %>
