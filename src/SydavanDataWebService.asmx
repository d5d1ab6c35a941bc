<%@ WebService Language="C#" CodeBehind="SydavanDataWebService.asmx.cs" Class="EllaBex.SydavanDataWebService" %>
