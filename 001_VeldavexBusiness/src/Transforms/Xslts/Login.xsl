<?xml version="1.0" encoding="utf-8"?>
<!-- Login page: the form's hidden fields, as data/amember_login_timestamp and data/login_attempt_id. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" />
  <xsl:template match="/">
    <data>
      <amember_login_timestamp><xsl:value-of select="//input[@name='amember_login_timestamp']/@value" /></amember_login_timestamp>
      <login_attempt_id><xsl:value-of select="//input[@name='login_attempt_id']/@value" /></login_attempt_id>
    </data>
  </xsl:template>
</xsl:stylesheet>
