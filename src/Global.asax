<%@ Application Codebehind="EX_LANNOTRO_Dortelor_Net_ZallaZa/Global.asax.cs" Inherits="zallaza.Global" Language="C#" %>
