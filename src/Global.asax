<%@ Application Codebehind="Global.asax.cs" Inherits="zallaza.Global" Language="C#" %>
