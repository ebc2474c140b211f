<%@ Page Language="C#" AutoEventWireup="true" CodeFile="~/FrontEnd_ft5minintra.cs" Inherits="FrontEnd_ft5minintra" %>
