<%@ Application Codebehind="Global.asax.cs" Inherits="Ser.MvcApplication" Language="C#" %>
