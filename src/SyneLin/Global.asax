<%@ Application Inherits="SyneLin.WebApiApplication" Language="C#" %>
