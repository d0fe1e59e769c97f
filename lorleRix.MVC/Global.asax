<%@ Application Codebehind="Global.asax.cs" Inherits="lorleRix.MVC.MvcApplication" Language="C#" %>
