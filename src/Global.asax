<%@ Application Codebehind="Global.asax.cs" Inherits="EllaBex.Global" Language="C#" %>
